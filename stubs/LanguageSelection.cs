// Stand-in for the language-selection types of the translation library.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace UnifiedTranslation.LanguageSelectionManager
{
    /// <summary>
    /// A language to show; two items are equal when their cultures' names are.
    /// </summary>
    public class LanguageItem
    {
        public static readonly LanguageItem NoLanguageSelected = new LanguageItem(string.Empty, CultureInfo.InvariantCulture);

        public LanguageItem(string displayName, CultureInfo culture)
        {
            DisplayName = displayName;
            Culture = culture;
        }

        public string DisplayName { get; set; }

        public CultureInfo Culture { get; }

        public override bool Equals(object obj) => obj is LanguageItem other && other.Culture.Name == Culture.Name;

        public override int GetHashCode() => Culture.Name.GetHashCode();

        public static bool operator ==(LanguageItem left, LanguageItem right) => left is null ? right is null : left.Equals(right);

        public static bool operator !=(LanguageItem left, LanguageItem right) => !(left == right);
    }

    /// <summary>
    /// One application's languages, from its registry values: supported culture names separated
    /// by ';', and the default and selected culture names.
    /// </summary>
    public class LanguageSelectionEntry
    {
        public LanguageSelectionEntry(string applicationId, string supported, string def, string selected)
        {
            ApplicationId = applicationId;
            SupportedLanguages = (supported ?? string.Empty).Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).Select(Item).ToList();
            DefaultLanguage = Item(def);
            SelectedLanguage = Item(selected);
        }

        public string ApplicationId { get; }

        public List<LanguageItem> SupportedLanguages { get; set; }

        public LanguageItem DefaultLanguage { get; set; }

        public LanguageItem SelectedLanguage { get; set; }

        private static LanguageItem Item(string cultureName)
        {
            if (string.IsNullOrWhiteSpace(cultureName)) return LanguageItem.NoLanguageSelected;

            var culture = new CultureInfo(cultureName.Trim());
            return new LanguageItem(culture.DisplayName, culture);
        }
    }
}
