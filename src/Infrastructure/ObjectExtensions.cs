using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace ConfigurationManager.Infrastructure
{
    public static class ObjectExtensions
    {
        // A deep copy through binary serialization: the vendor data objects are [Serializable].
        public static T Copy<T>(this T source)
        {
            if (source == null)
                return default(T);
            var formatter = new BinaryFormatter();
            using (var stream = new MemoryStream())
            {
                formatter.Serialize(stream, source);
                stream.Position = 0;
                return (T)formatter.Deserialize(stream);
            }
        }
    }
}
