using aeroLang;
using beltaRia;

namespace beltaRia.Tests
{
    // App() initializes the language provider once per process; the tests do the same.
    internal static class Languages
    {
        private static bool s_bInit = false;

        public static void Init()
        {
            lock (typeof(Languages))
            {
                if (!s_bInit)
                {
                    MultiLanguageProvider.Instance.Initialize(new MInitLanguage());
                    s_bInit = true;
                }
            }
        }
    }
}
