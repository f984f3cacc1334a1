// Stand-in for the maker's library Quarovan.Geo.Common.Standard: writes objects as XML files for
// debugging.
using System.IO;
using System.Xml.Serialization;

namespace Quarovan.Geo.Common.Standard
{
    public class XmlDumper
    {
        private readonly string folder;
        private int dumpCount;

        public XmlDumper(string folder)
        {
            this.folder = folder ?? Directory.GetCurrentDirectory();
        }

        /// <summary>
        /// Each dump gets its own file, named after the type and the dump's number in this dumper,
        /// e.g. HeaveCalculator_1.xml and HeaveCalculator_2.xml.
        /// </summary>
        public void DumpObject(object source)
        {
            dumpCount++;
            var fileName = Path.Combine(folder, source.GetType().Name + "_" + dumpCount + ".xml");
            using (var writer = new StreamWriter(fileName))
            {
                new XmlSerializer(source.GetType()).Serialize(writer, source);
            }
        }
    }
}
