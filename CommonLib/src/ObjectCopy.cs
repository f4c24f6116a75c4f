using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace CommonLib
{
    /// <summary>
    /// Deep copies of serializable objects: the copy shares nothing with the original.
    /// </summary>
    public static class ObjectCopy
    {
        public static T Copy<T>(this T obj)
        {
            if (obj == null)
                return default(T);
            BinaryFormatter formatter = new BinaryFormatter();
            using (MemoryStream stream = new MemoryStream())
            {
                formatter.Serialize(stream, obj);
                stream.Position = 0;
                return (T)formatter.Deserialize(stream);
            }
        }
    }
}
