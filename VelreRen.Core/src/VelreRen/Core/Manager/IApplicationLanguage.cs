/*
 * Contract for an app language service that exposes the current language, text direction and
 * culture, looks up text by key, and raises LanguageChanged.
 */
using AppHelper;
using System;
using System.Globalization;

namespace VelreRen.Core.Manager
{
    public interface IApplicationLanguage
    {
        event EventHandler LanguageChanged;
        CurrentAppLanguage CurrentLanguage { get; set; }
        Boolean IsRTL { get; }

        string CultureInfoName { get; }

        CultureInfo CurrentCultureInfo { get; }

        string GetText(string key);
        /// <summary>
        /// Takes no target language, so the implementation decides which language to switch to.
        /// </summary>
        void ChangeLanguage();
    }

}
