/*
 * Serializes and deserializes data-contract objects in the binary XML format, caching one
 * DataContractSerializer per type in a concurrent dictionary. writeObject and readObject use the
 * same format, so output from one is input for the other.
 */
using System.IO;
using System.Runtime.Serialization;
using System.Xml;
using System.Collections.Concurrent;

namespace Evsanix.Recognition
{
    static class Serializer
    {
        static readonly ConcurrentDictionary<System.Type, DataContractSerializer> s_serializers = new ConcurrentDictionary<System.Type, DataContractSerializer>();

        private static DataContractSerializer getSerializer(System.Type tp)
        {
            DataContractSerializer ret = null;
            // Fast path: a cached serializer is returned without taking the lock.
            if (s_serializers.TryGetValue(tp, out ret))
            {
                return ret;
            }

            // The second lookup under the lock ensures each type gets at most one serializer, even
            // when two threads miss the cache at the same time.
            lock (s_serializers)
            {
                // try again
                if (s_serializers.TryGetValue(tp, out ret))
                {
                    return ret;
                }

                ret = new DataContractSerializer(tp);
                s_serializers.TryAdd(tp, ret);

                return ret;
            }
        }

        public static T readObject<T>(Stream stm) where T : class
        {
            DataContractSerializer serializer = getSerializer(typeof(T));
            // Max quotas lift the reader's default size limits, so large objects can be read.
            using (XmlDictionaryReader reader = XmlDictionaryReader.CreateBinaryReader(stm, XmlDictionaryReaderQuotas.Max))
            {
                return (T)serializer.ReadObject(reader);
            }
        }

        public static void writeObject<T>(Stream stm, T obj) where T : class
        {
            DataContractSerializer serializer = getSerializer(typeof(T));

            // The final false is ownsStream, so disposing the writer leaves the caller's stream
            // open; it is flushed explicitly afterwards.
            using (XmlDictionaryWriter writer = XmlDictionaryWriter.CreateBinaryWriter(stm, null, null, false))
            {
                serializer.WriteObject(writer, obj);
                writer.Flush();
            }
            stm.Flush();
        }
    }
}
