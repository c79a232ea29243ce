using Discord;
using UnityDI;
using UnityEngine;

namespace ValroNex
{
    [InjectableObject(InjectableScope.Global)]
    public class StringsController : IDependent
    {
        private const string LanguageKey = "language";

        public void OnInjected()
        {
            var saved = PlayerPrefs.GetString(LanguageKey, Application.systemLanguage.ToString());
            SystemLanguage language;
            if (!System.Enum.TryParse(saved, out language) || !Strings.Load(language))
                Strings.Load(SystemLanguage.English);
        }

        public void ChangeLanguage(SystemLanguage language)
        {
            if (Strings.Load(language))
            {
                PlayerPrefs.SetString(LanguageKey, language.ToString());
                PlayerPrefs.Save();
            }
            else
            {
                Log.Warning("No strings for language {0}", language);
            }
        }
    }
}
