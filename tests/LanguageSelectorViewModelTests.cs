/*
 * Checks how LanguageSelectorViewModel reads each application's languages from a product registry
 * kept as files in a fresh temporary folder. The constructor points PRODUCT_REGISTRY at that
 * folder and reinitialises InstallationManager, and Dispose removes the folder again. Each test
 * stores entries through Write before it builds the view model, then checks Entries and the
 * all-applications language.
 */
using System;
using System.IO;
using System.Linq;

using UnifiedTools;

using UnifiedTranslation.LanguageSelectionManager;

using Xunit;

namespace LanguageSelector.Tests
{
    /// <summary>
    /// Runs the view model on a product registry written in a temporary folder.
    /// </summary>
    public class LanguageSelectorViewModelTests : IDisposable
    {
        /// <summary>
        /// A random name under the temp folder, so each test instance starts from an empty
        /// registry.
        /// </summary>
        private readonly string registry = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        public LanguageSelectorViewModelTests()
        {
            // This must come before Initialize, which reads the variable once and fixes every
            // installation's folder from it.
            Environment.SetEnvironmentVariable("PRODUCT_REGISTRY", registry);
            InstallationManager.Instance.Initialize();
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("PRODUCT_REGISTRY", null);
            if (Directory.Exists(registry)) Directory.Delete(registry, true);
        }

        private static void Write(string installation, string application, string supported, string def, string selected)
        {
            var info = InstallationManager.Instance.GetInstallation(installation);
            // The backslash in the key becomes a Languages subfolder named after the application.
            // Passing create makes those folders, and an empty value is written as an empty file.
            info.SetProductRegistryEntry("Languages\\" + application, "Supported", supported, true);
            info.SetProductRegistryEntry("Languages\\" + application, "Default", def, true);
            info.SetProductRegistryEntry("Languages\\" + application, "Selected", selected, true);
        }

        /// <summary>
        /// Single also fails the test if an application is listed twice or not at all.
        /// </summary>
        private static LanguageSelectionEntry Entry(LanguageSelectorViewModel viewModel, string application) => viewModel.Entries.Single(e => e.ApplicationId == application);

        [Fact]
        public void LoadListsEachApplicationOnceFromTheFirstInstallation()
        {
            Write("Lleap", "Instructor Application", "en-US;de-DE", "en-US", "de-DE");
            Write("Lleap", "Documents", "de-DE;fr-FR", "de-DE", "fr-FR");
            Write("Simulator", "Instructor Application", "en-US;fr-FR", "en-US", "fr-FR");
            Write("Simulator", "Trend Editor", "en-US;fr-FR", "en-US", "");

            var viewModel = new LanguageSelectorViewModel();

            Assert.Equal(new[] { "Documents", "Instructor Application", "Trend Editor" }, viewModel.Entries.Select(e => e.ApplicationId));
            var instructor = Entry(viewModel, "Instructor Application");
            // Instructor Application exists in both installations, and its Lleap selection de-DE
            // is expected over the Simulator one.
            Assert.Equal("de-DE", instructor.SelectedLanguage.Culture.Name);
            Assert.Equal("English (US drugs)", instructor.SupportedLanguages.Single(l => l.Culture.Name == "en-US").DisplayName);
            Assert.Equal(new[] { "en" }, Entry(viewModel, "Documents").SupportedLanguages.Select(l => l.Culture.Name));
            Assert.Equal("en", Entry(viewModel, "Documents").SelectedLanguage.Culture.Name);
            Assert.Same(LanguageItem.NoLanguageSelected, Entry(viewModel, "Trend Editor").SelectedLanguage);
            // The all-applications list and selection mirror Instructor Application's.
            Assert.Equal(new[] { "en-US", "de-DE" }, viewModel.AllSupportedLanguages.Select(l => l.Culture.Name));
            Assert.Equal("de-DE", viewModel.AllSelectedLanguage.Culture.Name);
        }

        [Fact]
        public void SelectAllChangedFillsEmptySelectionsFirstThenAppliesTheAllLanguage()
        {
            Write("Lleap", "Instructor Application", "en-US;de-DE", "en-US", "de-DE");
            Write("Lleap", "Trend Editor", "en-US;fr-FR", "fr-FR", "");
            Write("Lleap", "Patient Monitor", "fr-FR;it-IT", "fr-FR", "it-IT");
            var viewModel = new LanguageSelectorViewModel();

            viewModel.SelectAllChanged();

            // With de-DE as the all language, the empty Trend Editor selection is filled with it
            // even though de-DE is not in its supported list. Patient Monitor keeps it-IT.
            Assert.Equal("de-DE", Entry(viewModel, "Trend Editor").SelectedLanguage.Culture.Name);
            Assert.Equal("it-IT", Entry(viewModel, "Patient Monitor").SelectedLanguage.Culture.Name);

            viewModel.AllSelectedLanguage = viewModel.AllSupportedLanguages.Single(l => l.Culture.Name == "en-US");
            viewModel.SelectAllChanged();

            var trendEditor = Entry(viewModel, "Trend Editor");
            // Once en-US is the all language, Trend Editor gets the item from its own list rather
            // than the one from AllSupportedLanguages. Patient Monitor has no en-US and ends on
            // fr-FR, which is both its default and its first supported language.
            Assert.Same(trendEditor.SupportedLanguages[0], trendEditor.SelectedLanguage);
            Assert.Equal("fr-FR", Entry(viewModel, "Patient Monitor").SelectedLanguage.Culture.Name);
        }

        [Fact]
        public void AllLanguageFallsBackToTheFirstMonitorOrEditorUntilInstructorApplicationIsSeen()
        {
            Write("Lleap", "Patient Monitor", "en-US;fr-FR", "en-US", "fr-FR");
            Write("Lleap", "Trend Editor", "de-DE;it-IT", "de-DE", "it-IT");

            var viewModel = new LanguageSelectorViewModel();

            // With no Instructor Application, both lists come from Patient Monitor, the first of
            // the two by name.
            Assert.Equal(new[] { "en-US", "fr-FR" }, viewModel.AllSupportedLanguages.Select(l => l.Culture.Name));
            Assert.Equal("fr-FR", viewModel.AllSelectedLanguage.Culture.Name);

            Write("Simulator", "Instructor Application", "en-US;de-DE", "en-US", "de-DE");
            viewModel = new LanguageSelectorViewModel();

            // Once Instructor Application exists, its de-DE is added after the fallback's
            // languages and its selection becomes the all language.
            Assert.Equal(new[] { "en-US", "fr-FR", "de-DE" }, viewModel.AllSupportedLanguages.Select(l => l.Culture.Name));
            Assert.Equal("de-DE", viewModel.AllSelectedLanguage.Culture.Name);
        }
    }
}
