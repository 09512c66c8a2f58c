// Stand-in for the BestHTTP plug-in's SignalR client: the JSON encoder interface and its Json.NET
// encoder. Decoded messages hold Json.NET tokens (JObject, JArray) for objects and arrays.
using System.Collections.Generic;
using Newtonsoft.Json;

namespace BestHTTP.SignalR.JsonEncoders
{
    public interface IJsonEncoder
    {
        string Encode(object obj);

        IDictionary<string, object> DecodeMessage(string json);
    }

    public sealed class JsonNetSREncoder : IJsonEncoder
    {
        public string Encode(object obj)
        {
            return JsonConvert.SerializeObject(obj);
        }

        public IDictionary<string, object> DecodeMessage(string json)
        {
            return JsonConvert.DeserializeObject<Dictionary<string, object>>(json);
        }
    }
}
