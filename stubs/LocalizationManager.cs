// Stand-in for the maker's library Quarovan.Geo.Common.Standard: the current language and the
// translation of message keys.
using System.Linq;
using System.Xml.Linq;

namespace Quarovan.Geo.Common.Standard
{
    public static class LocalizationManager
    {
        public static LanguageType CurrentLanguage { get; set; } = LanguageType.Dutch;

        /// <summary>
        /// Reads the text for key in CurrentLanguage from the resource Texts.xml of source's
        /// assembly, which holds a Text element per key with an attribute per language.
        /// </summary>
        public static string Translate(this object source, string key)
        {
            using (var stream = source.GetType().Assembly.GetManifestResourceStream("Texts.xml"))
            {
                var text = XDocument.Load(stream).Root.Elements("Text").First(t => (string) t.Attribute("Key") == key);
                return (string) text.Attribute(CurrentLanguage.ToString());
            }
        }
    }
}
