/*
 * Holds the state of the language selection window. The constructor reads each installation's
 * "Languages" registry subkeys into two lists: Entries, which the UI edits, and OriginalEntries,
 * which stays as read. From the Instructor Application, Trend Editor or Patient Monitor entry it
 * also builds an "All" language list and an "All" selection. SelectAllChanged copies the "All"
 * choice onto the entries. OK writes each changed selection back to every installation that has
 * that subkey and then shuts the application down. Cancel shuts down without writing.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Input;

using UnifiedTools;

using UnifiedTranslation.LanguageSelectionManager;

using static UnifiedTools.InstallationManager;

namespace LanguageSelector
{
    public class LanguageSelectorViewModel
    {
        /* Various resources */

        protected const string EnglishWithUSDrugs = "English (US drugs)";

        // Gather data from all product registries
        InstallationManager Installation = InstallationManager.Instance;

        private RelayCommand okCommand;
        private RelayCommand cancelCommand;

        public ObservableCollection<LanguageItem> AllSupportedLanguages { get; set; }

        public LanguageItem AllSelectedLanguage { get; set; }

        public ObservableCollection<LanguageSelectionEntry> Entries { get; set; }

        public ObservableCollection<LanguageSelectionEntry> OriginalEntries { get; set; }

        /// <summary>
        /// Stays true until the first SelectAllChanged call. During that call only entries with no
        /// selection are filled, so the per-application selections read from the registry survive
        /// the window's first "All" change.
        /// </summary>
        bool dontSetAdvancedSettingsNow = true;

        public LanguageSelectorViewModel()
        {
            dontSetAdvancedSettingsNow = true;

            // This runs before the registry reads below.
            Installation.Initialize();

            Entries = new ObservableCollection<LanguageSelectionEntry>();
            OriginalEntries = new ObservableCollection<LanguageSelectionEntry>();

            List<LanguageItem> allSupportedLanguages = new List<LanguageItem>();
            List<LanguageItem> instructorSupportedLanguages = new List<LanguageItem>();
            LanguageItem instructorLanguage = null;

            // Setup for Instructor, Trend Editor, and Patient Monitor to get the default "All" value.  (Regressive!!)
            foreach (var instName in Enum.GetNames(typeof(InstallationEnum)))
            {
                InstallationProductInfo installation = Installation.GetInstallation(instName);
                foreach (var oneSubKey in installation.GetProductRegistrySubKeys("Languages"))
                {
                    // Entries are matched by ApplicationId, so an application listed by several
                    // products appears once. Its values come from the first installation in
                    // Enum.GetNames order.
                    var isDuplicate = false;
                    foreach (LanguageSelectionEntry existingEntry in Entries)
                    {
                        if (existingEntry.ApplicationId == oneSubKey) { isDuplicate = true; break; }
                    }
                    if (isDuplicate) continue;

                    var supported = installation.GetProductRegistryEntry("Languages\\" + oneSubKey, "Supported");
                    var def = installation.GetProductRegistryEntry("Languages\\" + oneSubKey, "Default");
                    var selected = installation.GetProductRegistryEntry("Languages\\" + oneSubKey, "Selected");

                    LanguageSelectionEntry oneEntry = new LanguageSelectionEntry(oneSubKey, supported, def, selected);
                    // For these two applications, the en-US item is relabelled in the default, the
                    // selection and the supported list. The culture stays unchanged, so the name
                    // saved on OK is still "en-US".
                    if (oneEntry.ApplicationId == "Instructor Application" || oneEntry.ApplicationId == "Language for new and converted scenarios")
                    {
                        if (oneEntry.DefaultLanguage.Culture.Name == "en-US") oneEntry.DefaultLanguage.DisplayName = EnglishWithUSDrugs;
                        if (oneEntry.SelectedLanguage.Culture.Name == "en-US") oneEntry.SelectedLanguage.DisplayName = EnglishWithUSDrugs;
                        foreach (var lang in oneEntry.SupportedLanguages) if (lang.Culture.Name == "en-US") lang.DisplayName = EnglishWithUSDrugs;
                    }

                    // Documents must be handled specially.
                    if (oneEntry.ApplicationId == "Documents")
                    {
                        // Documents is limited to neutral English "en" whatever the registry
                        // holds, so its only choice is "en".
                        var english = new CultureInfo("en");

                        oneEntry.DefaultLanguage = new LanguageItem(english.DisplayName, english);
                        oneEntry.SelectedLanguage = oneEntry.DefaultLanguage;
                        oneEntry.SupportedLanguages = new List<LanguageItem>() { oneEntry.DefaultLanguage };
                    }

                    Entries.Add(oneEntry);

                    // Gather any data needed to create the inital "ALL" instructor value.
                    oneEntry = new LanguageSelectionEntry(oneSubKey, supported, def, selected); // Need to go through the above a second time because this guy can be changed above
                    // Instructor Application always sets the "All" selection. Trend Editor and
                    // Patient Monitor only set it when nothing has yet, but the languages of
                    // whichever match first are kept. Example: Trend Editor is read first with
                    // en-US and de-DE, then Instructor with en-US and fr-FR. The list then holds
                    // all four items, and the selection is Instructor's.
                    if (oneEntry.ApplicationId == "Instructor Application")
                    {
                        foreach (LanguageItem oneEntryLang in oneEntry.SupportedLanguages) instructorSupportedLanguages.Add(oneEntryLang);
                        instructorLanguage = oneEntry.SelectedLanguage;
                    }
                    if (instructorLanguage == null && oneEntry.ApplicationId == "Trend Editor")
                    {
                        instructorLanguage = oneEntry.SelectedLanguage;
                        foreach (LanguageItem oneEntryLang in oneEntry.SupportedLanguages) instructorSupportedLanguages.Add(oneEntryLang);
                    }
                    if (instructorLanguage == null && oneEntry.ApplicationId == "Patient Monitor")
                    {
                        instructorLanguage = oneEntry.SelectedLanguage;
                        foreach (LanguageItem oneEntryLang in oneEntry.SupportedLanguages) instructorSupportedLanguages.Add(oneEntryLang);
                    }

                    OriginalEntries.Add(oneEntry);

                    foreach (LanguageItem l in Entries.Last().SupportedLanguages)
                    {
                        if (!allSupportedLanguages.Contains(l)) allSupportedLanguages.Add(l);
                    }
                }
            }

            // Setup for the "ALL" value.
            AllSupportedLanguages = new ObservableCollection<LanguageItem>();
            // Removes duplicates by Culture.Name and keeps the first item for each name, in list
            // order. In the example above, the "All" list becomes en-US, de-DE, fr-FR.
            foreach (var oneInstructorSupportedLanguage in instructorSupportedLanguages)
            {
                bool found = false;
                foreach (var oneLangAll in AllSupportedLanguages)
                {
                    if (oneLangAll.Culture.Name == oneInstructorSupportedLanguage.Culture.Name) { found = true; break; }
                }
                if (!found) AllSupportedLanguages.Add(oneInstructorSupportedLanguage);
            }
            // Stays null when none of the three applications is registered.
            AllSelectedLanguage = instructorLanguage;
        }

        /// <summary>
        /// Applies the "All" choice to every entry. Entries with no selection always take
        /// AllSelectedLanguage. On calls after the first, every other entry also switches to its
        /// own supported item with the same culture, or falls back to its default.
        /// </summary>
        public void SelectAllChanged()
        {
            foreach (LanguageSelectionEntry oneEntry in Entries)
            {
                if (oneEntry.SelectedLanguage == LanguageItem.NoLanguageSelected) oneEntry.SelectedLanguage = AllSelectedLanguage;
                else if (!dontSetAdvancedSettingsNow)
                {
                    bool found = false;
                    foreach (var oneLang in oneEntry.SupportedLanguages)
                    {
                        // Culture.Equals needs the same culture, so a choice of "fr-FR" does not
                        // match an entry that offers only "fr". That entry falls back to its
                        // default.
                        if (oneLang.Culture.Equals(AllSelectedLanguage.Culture))
                        {
                            oneEntry.SelectedLanguage = oneLang;
                            found = true;

                            break;
                        }
                    }
                    if (!found) oneEntry.SelectedLanguage = oneEntry.DefaultLanguage;
                };
            }
            dontSetAdvancedSettingsNow = false;
        }


        /// <summary>
        /// The command is created on first access and reused after that.
        /// </summary>
        public ICommand OKCommand
        {
            get
            {
                if (okCommand == null)
                {
                    okCommand = new RelayCommand((p) =>
                    {
                        OKAction();
                    });
                }

                return okCommand;
            }
        }

        /// <summary>
        /// For each edited entry, finds the original with the same ApplicationId and skips it if
        /// the selection is unchanged. Otherwise it writes the new culture name to "Selected" under
        /// that subkey in every installation that lists it, not only the one it was read from. Then
        /// it shuts down.
        /// </summary>
        public void OKAction()
        {
            foreach (var oneEntry in Entries)
            {
                foreach (var oneOriginalEntry in OriginalEntries)
                {
                    if (oneOriginalEntry.ApplicationId == oneEntry.ApplicationId)
                    {
                        if (oneOriginalEntry.SelectedLanguage == oneEntry.SelectedLanguage) break;

                        // If the selection changed, record to all registry.
                        foreach (var instName in Enum.GetNames(typeof(InstallationEnum)))
                        {
                            InstallationProductInfo installation = Installation.GetInstallation(instName);
                            foreach (var oneSubKey in installation.GetProductRegistrySubKeys("Languages"))
                            {
                                // Writes the culture name, for example "de-DE", not the display
                                // label.
                                if (oneSubKey == oneEntry.ApplicationId)
                                    installation.SetProductRegistryEntry("Languages\\" + oneSubKey, "Selected", oneEntry.SelectedLanguage.Culture.Name, true);
                            }
                        }

                        // ApplicationIds are unique after the constructor's duplicate check, so
                        // the first match is the only one.
                        break;
                    }
                }
            }

            // Save was hit and this is a good time to do a shutdown.
            Application.Current.Shutdown();
        }


        /// <summary>
        /// Created lazily, like OKCommand.
        /// </summary>
        public ICommand CancelCommand
        {
            get
            {
                if (cancelCommand == null)
                {
                    cancelCommand = new RelayCommand((p) =>
                    {
                        CancelAction();
                    });
                }

                return cancelCommand;
            }
        }

        /// <summary>
        /// Nothing is written to the registry; App.OnExit still sends the session-end event.
        /// </summary>
        public void CancelAction()
        {
            Application.Current.Shutdown();
        }
    }

}
