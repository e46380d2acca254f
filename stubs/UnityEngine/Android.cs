/*
 * Stand-in for the Unity engine's Android bridge, playing the device: UnityPlayer's static field
 * currentActivity is the one activity; every call is logged as one line `class.method(args)`.
 * The activity answers getPackageName with a package name the host may set, and
 * getLastPurchasedItem with nothing, as the billing service does for an unpaid user, unless a
 * purchased item was set, which it answers once. java.util.Locale answers from the machine's
 * culture. There is no Android device or Java runtime on this machine.
 */
using System;
using System.Globalization;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        public static string packageName = "com.example.game";   // host
        public static string purchasedItem = "";                 // host (tests): set to paid
        static readonly AndroidJavaObject s_activity = new AndroidJavaObject("com.unity3d.player.UnityPlayerActivity");

        readonly string m_className;

        public AndroidJavaObject(string p_className, params object[] p_args)
        {
            m_className = p_className;
        }

        internal static void Reset()
        {
            packageName = "com.example.game";
            purchasedItem = "";
        }

        public void Call(string p_method, params object[] p_args) { Log(p_method, p_args); }

        public T Call<T>(string p_method, params object[] p_args)
        {
            Log(p_method, p_args);
            string answer = null;
            if (p_method == "getPackageName") answer = packageName;
            else if (p_method == "getLastPurchasedItem")
            {
                answer = purchasedItem;
                purchasedItem = "";
            }
            else if (p_method == "getLanguage") answer = CultureInfo.CurrentCulture.TwoLetterISOLanguageName;
            else if (p_method == "getCountry") answer = CultureInfo.CurrentCulture.Name.Contains("-") ? new RegionInfo(CultureInfo.CurrentCulture.Name).TwoLetterISORegionName : "";
            return (T)(object)answer;
        }

        public T CallStatic<T>(string p_method, params object[] p_args)
        {
            Log(p_method, p_args);
            return m_className == "java.util.Locale" && p_method == "getDefault" ? (T)(object)new AndroidJavaObject("java.util.Locale") : default(T);
        }

        public T GetStatic<T>(string p_field)
        {
            return m_className == "com.unity3d.player.UnityPlayer" && p_field == "currentActivity" ? (T)(object)s_activity : default(T);
        }

        void Log(string p_method, object[] p_args)
        {
            string[] args = new string[p_args.Length];
            for (int i = 0; i < args.Length; i++)
                args[i] = p_args[i] is string[] ? "[" + string.Join(", ", (string[])p_args[i]) + "]"
                    : p_args[i] is AndroidJavaObject ? ((AndroidJavaObject)p_args[i]).m_className
                    : Convert.ToString(p_args[i], CultureInfo.InvariantCulture);
            Debug.Log(m_className + "." + p_method + "(" + string.Join(", ", args) + ")");
        }

        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string p_className) : base(p_className) { }
    }
}
