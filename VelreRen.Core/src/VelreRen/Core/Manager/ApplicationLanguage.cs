/*
 * Keeps the app's language (English or Arabic) in application storage resolved through MvvmCross
 * under "LanguageKey", and maps it to a CultureInfo used to look up localized resource strings.
 * The CurrentLanguage getter rereads storage on every call. Its setter writes storage, rebuilds
 * the culture and raises LanguageChanged. IsRTL, CultureInfoName and ChangeLanguage all go through
 * that property. GetText reads Resources with the current culture and falls back to the invariant
 * culture.
 */
using System;
using System.Globalization;
using AppHelper;
using VelreRen.Core.Localization;
using MvvmCross;
using MvvmCross.Plugins.Core;

namespace VelreRen.Core.Manager
{
    public class ApplicationLanguage : IApplicationLanguage
    {
        public event EventHandler LanguageChanged;
        /// <summary>
        /// Written by the property but never read back: every read of CurrentLanguage goes to
        /// storage.
        /// </summary>
        CurrentAppLanguage currentLanguage;
        /// <summary>
        /// Set only by the constructor and the CurrentLanguage setter. Arabic gives "en-GB" and any
        /// other value gives the invariant culture.
        /// </summary>
        CultureInfo currentCultureInfo;

        public CultureInfo CurrentCultureInfo
        {
            get
            {
                return currentCultureInfo;
            }
        }

        public CurrentAppLanguage CurrentLanguage
        {
            get
            {
                currentLanguage = CurrentAppLanguage.English;
                // Storage is resolved on each read, so a value stored elsewhere under the same key
                // is picked up. With no stored value the result is English.
                var _mvxApplicationStorage = Mvx.IoCProvider.Resolve<IApplicationStorage>();
                if (_mvxApplicationStorage.Contains("LanguageKey"))
                {
                    currentLanguage = _mvxApplicationStorage.Get<CurrentAppLanguage>("LanguageKey");
                }
                else
                {
                    currentLanguage = CurrentAppLanguage.English;
                }
                return currentLanguage;
            }
            set
            {
                if (value == CurrentAppLanguage.Arabic)
                {
                    currentCultureInfo = new CultureInfo("en-GB");
                }
                else
                {
                    currentCultureInfo = new CultureInfo("");
                }
                currentLanguage = value;
				var _mvxApplicationStorage = Mvx.IoCProvider.Resolve<IApplicationStorage>();
				// The value is persisted before the event fires, so handlers that read
				// CurrentLanguage see the new language.
				_mvxApplicationStorage.AddOrUpdate<CurrentAppLanguage>("LanguageKey", currentLanguage);

				LanguageChanged?.Invoke(this, EventArgs.Empty);
            }
        }
        public bool IsRTL
        {
            get
            {
                // Any language other than English counts as right-to-left.
                if ( CurrentLanguage == CurrentAppLanguage.English)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
        }

        public string CultureInfoName
        {
            get
            {
                if (CurrentLanguage == CurrentAppLanguage.English)
                {
                    return "en";
                }
                else
                {
                    return "en-GB";
                }
            }
        }

        public ApplicationLanguage()
        {
            // Sets the culture from the stored language without going through the setter, so
            // construction neither writes storage nor raises LanguageChanged.
            if (CurrentLanguage == CurrentAppLanguage.Arabic)
            {
                currentCultureInfo = new CultureInfo("en-GB");
            }
            else
            {
                currentCultureInfo = new CultureInfo("");
            }
        }

        public string GetText(string key)
        {
            // A null or empty key returns an empty string without touching resources.
            if (string.IsNullOrEmpty(key))
            {
                return string.Empty;
            }

            var text = Resources.ResourceManager.GetString(key, CurrentCultureInfo);

            // A missing or empty localized string falls back to the invariant culture's value.
            // Null is returned only when both lookups find nothing, and any found text is trimmed.
            if (string.IsNullOrEmpty(text))
            {
                text = Resources.ResourceManager.GetString(key, new CultureInfo(""));
            }

            return text?.Trim();
        }

        public void ChangeLanguage()
        {
            // Toggles through the setter, so each call persists the new choice and raises
            // LanguageChanged.
            if (CurrentLanguage == CurrentAppLanguage.Arabic)
            {
                CurrentLanguage = CurrentAppLanguage.English;
            }
            else
            {
                CurrentLanguage = CurrentAppLanguage.Arabic;
            }
        }
	}
}
