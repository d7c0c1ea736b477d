// Stand-in for java.util.Locale: the device language is this machine's current culture.
using System.Globalization;

namespace java.util
{
    public class Locale
    {
        public static Locale getDefault() { return new Locale(); }

        public string getLanguage() { return CultureInfo.CurrentCulture.TwoLetterISOLanguageName; }
    }
}
