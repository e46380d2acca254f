/*
 * Singleton that gives the game's resources in the device's language: a resource under
 * "<language>/<path>" is taken before the plain "<path>". Strings are the lines of the "strings"
 * text, and encode escapes a text for a request address.
 */
using System.Globalization;
using UnityEngine;

namespace MenueTools
{
    public class LocalizationManager : ILocalizedResource
    {
        private static LocalizationManager m_instance;

        public static LocalizationManager GetInstance()
        {
            if (m_instance == null)
            {
                m_instance = new LocalizationManager();
            }
            return m_instance;
        }

        // The language code as Notification.requestPush forms it: Chinese carries its country.
        public string GetLanguage()
        {
            CultureInfo culture = CultureInfo.CurrentCulture;
            string lang = culture.TwoLetterISOLanguageName;
            if (lang == "zh")
            {
                lang += "_" + new RegionInfo(culture.Name).TwoLetterISORegionName;
            }
            return lang;
        }

        public T LoadResource<T>(string p_path) where T : Object
        {
            T res = Resources.Load(GetLanguage() + "/" + p_path, typeof(T)) as T;
            if (res == null)
            {
                res = Resources.Load(p_path, typeof(T)) as T;
            }
            return res;
        }

        public Font getFont(string p_font)
        {
            return LoadResource<Font>(p_font);
        }

        public string GetString(int p_string)
        {
            return LoadResource<TextAsset>("strings").text.Replace("\r", "").Split('\n')[p_string];
        }

        public string encode(string p_string)
        {
            return WWW.EscapeURL(p_string);
        }
    }
}
