using System;
using System.Globalization;
using System.Threading;

namespace dorriFen
{
	/// <summary>
	/// This class maintains the language used by the application.
	/// </summary>
	public class Language
	{
        /// <summary>
        /// Constant integer variable holds number of application supported languages.
        /// </summary>
        private const Int32 NUMBER_OF_LANGUAGES = 31;

        /// <summary>
        /// String to store the language selected by user.
        /// </summary>
        public string myLanguageChoice;

        /// <summary>
        /// Language tag of the selected language.
        /// </summary>
        public string languageTag;

        //language string array
        //this array needs to contain strings for 'Languages' in all supported languages
        //**ADD ANY NEW LANGUAGES IN THE SAME SORTED ORDER AS SUPPORTED IN VLOC APP
        public String[] languageChoice = new String[NUMBER_OF_LANGUAGES];

        /// <summary>
        /// String to hold language tags.
        /// **MUST BE KEPT IN SYNC** with language item list created in createLanguageComboBoxContent() method.
        /// </summary>
        private static string[] languageTags =
            {"en", // English
             "de", // German
             "nl", // Dutch
             "fr", // French
             "pl", // Polish
             "it", // Italian
             "es", // Spanish
             "sv", // Swedish
             "lt", // Lithuanian
             "ru-RU", // Russian
             "ro", // Romanian
             "sl", // Slovenian
             "sr", // Serbian
             "hr-HR", // Croatian
             "cs", // Czech
             "hu", // Hungarian
             "zh", // Chinese
             "ja", // Japanese
             "no", // Norwegian
             "fi", // Finnish
             "tr-TR", // Turkish
             "ko-KR", // Korean
             "da", // Danish
             "el", // Greek
             "pt-PT", // Portugese
             "lv", // Latvian
             "bg", // Bulgarian
             "ar-SA", // Arabic
             "he-IL", // Hebrew
             "uk-UA", // Ukrainian
             "is" // Icelandic
             };

        
        /// <summary>
        /// Reads the saved DisplayLanguage index, clamps it into 0..30 and applies its tag as the
        /// UI culture of the calling thread. That culture is set before the combo box strings are
        /// built, so the Properties.Resources lookups return names in the chosen language.
        /// </summary>
        public Language()
        {
            // Set the "DisplayLanguage" configuration setting to default language - English if configuration setting is not valid.
            if ((Properties.Settings.Default.DisplayLanguage < 0) || (Properties.Settings.Default.DisplayLanguage >= NUMBER_OF_LANGUAGES))
            {
                // An out-of-range setting, for example 31 or -1, falls back to index 0 (English).
                // Without this, the indexing into languageTags below would throw.
                Properties.Settings.Default.DisplayLanguage = 0;
            }

            // Get language tag for the current configuration
            languageTag = languageTags[Properties.Settings.Default.DisplayLanguage];

            // Set the main UI culture for the application as per the language configuration setting.
            Thread.CurrentThread.CurrentUICulture = new CultureInfo(languageTag);

            // Fills languageChoice from resources after CurrentUICulture is set. Built earlier,
            // the names would come out in the previous culture.
            createLanguageComboBoxContent();

            // copy content of "lanuageChoice" based on the language configuration setting
            myLanguageChoice = languageChoice[Properties.Settings.Default.DisplayLanguage];

			// Shares the validated index with the rest of the application through AppManager, so
			// it is always between 0 and NUMBER_OF_LANGUAGES - 1.
			AppManager.langIndex = Properties.Settings.Default.DisplayLanguage;
		}

        //The languageChoice array order needs to match the language iso array order
        //ADD IN SORTED ORDER
        private void createLanguageComboBoxContent()
        {
            // The position of each name here must match languageTags. Index 9 is Russian in both
            // lists, and the saved index picks the entry in each. Adding a line here without a
            // tag, or the other way round, shifts every later language. An extra line also
            // overruns the 31-slot array.
            int i = 0;
            languageChoice[i++] = Properties.Resources.English;
            languageChoice[i++] = Properties.Resources.German;
            languageChoice[i++] = Properties.Resources.Dutch;
            languageChoice[i++] = Properties.Resources.French;
            languageChoice[i++] = Properties.Resources.Polish;
            languageChoice[i++] = Properties.Resources.Italian;
            languageChoice[i++] = Properties.Resources.Spanish;
            languageChoice[i++] = Properties.Resources.Swedish;
            languageChoice[i++] = Properties.Resources.Lithuanian;
            languageChoice[i++] = Properties.Resources.Russian;
            languageChoice[i++] = Properties.Resources.Romanian;
            languageChoice[i++] = Properties.Resources.Slovenian;
            languageChoice[i++] = Properties.Resources.Serbian;
            languageChoice[i++] = Properties.Resources.Croatian;
            languageChoice[i++] = Properties.Resources.Czech;
            languageChoice[i++] = Properties.Resources.Hungarian;
            languageChoice[i++] = Properties.Resources.Chinese;
            languageChoice[i++] = Properties.Resources.Japanese;
            languageChoice[i++] = Properties.Resources.Norwegian;
            languageChoice[i++] = Properties.Resources.Finnish;
            languageChoice[i++] = Properties.Resources.Turkish;
            languageChoice[i++] = Properties.Resources.Korean;
            languageChoice[i++] = Properties.Resources.Danish;
            languageChoice[i++] = Properties.Resources.Greek;
            languageChoice[i++] = Properties.Resources.Portuguese;
            languageChoice[i++] = Properties.Resources.Latvian;
            languageChoice[i++] = Properties.Resources.Bulgarian;
            languageChoice[i++] = Properties.Resources.Arabic;
            languageChoice[i++] = Properties.Resources.Hebrew;
            languageChoice[i++] = Properties.Resources.Ukrainian;
            languageChoice[i++] = Properties.Resources.Icelandic;
        }
	}
}
