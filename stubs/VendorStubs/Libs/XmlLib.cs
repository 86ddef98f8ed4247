// Stand-in for the vendor's XmlLib: XMLSerializeManager does the XML round-trip through XmlSerializer.
using System.IO;
using System.Xml.Serialization;

namespace XmlLib
{
    public static class XMLSerializeManager
    {
        public static string SerializeString<T>(T obj)
        {
            using (StringWriter writer = new StringWriter())
            {
                new XmlSerializer(typeof(T)).Serialize(writer, obj);
                return writer.ToString();
            }
        }

        public static T DeserializeObject<T>(string xml)
        {
            using (StringReader reader = new StringReader(xml))
            {
                return (T)new XmlSerializer(typeof(T)).Deserialize(reader);
            }
        }
    }
}

namespace XmlLib.Schema { internal static class NamespaceMarker { } }
namespace XmlLib.XmlResPacket { internal static class NamespaceMarker { } }
