/*
 * Wraps Newtonsoft.Json with one shared settings object, so every call here serializes and
 * deserializes with the same type-name handling. The JToken overload uses a serializer built from
 * those same settings.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Assets._GarvoVoLibs.Net
{
    
    public static class JsonHelper
    {
        /// <summary>
        /// TypeNameHandling.Auto writes a $type property only where an object's runtime type
        /// differs from its declared type, and reads it back on deserialize, so polymorphic fields
        /// come back as their concrete types.
        /// </summary>
        private static JsonSerializerSettings settings = new JsonSerializerSettings{TypeNameHandling = TypeNameHandling.Auto};
        private static JsonSerializer standardJsonSerializer = JsonSerializer.Create(settings);

        public static T Deserialize<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json, settings);
        }

        public static string Serialize(object obj)
        {
            return JsonConvert.SerializeObject(obj,Formatting.None, settings);
        }

        public static string SerializePretty(object obj)
        {
            return JsonConvert.SerializeObject(obj, Formatting.Indented, settings);
        }

        /// <summary>
        /// Reads an already parsed token straight into the requested runtime type without turning
        /// it back into JSON text first.
        /// </summary>
        public static object Deserialize(JToken token, Type type)
        {
            using (var reader = new JTokenReader(token))  
            {
                return standardJsonSerializer.Deserialize(reader, type);
            }
        }
    }
}
