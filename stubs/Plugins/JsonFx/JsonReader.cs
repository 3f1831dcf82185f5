// Stand-in for the JsonFx.Json library (JsonReader): reads JSON text through Newtonsoft.Json, giving
// JSON objects as Dictionary<string, object> and arrays as object[] where the target type is object.
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace JsonFx.Json
{
    public class JsonReader
    {
        private static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            DateParseHandling = DateParseHandling.None,
            Converters = { new UntypedValueConverter() }
        };

        public static T Deserialize<T>(string value)
        {
            if (string.IsNullOrEmpty(value))
                return default(T);
            return JsonConvert.DeserializeObject<T>(value, settings);
        }

        // Values whose declared type is object take the plain forms: Dictionary<string, object>,
        // object[], string, bool, int/long/double or null.
        private class UntypedValueConverter : JsonConverter
        {
            public override bool CanConvert(Type objectType)
            {
                return objectType == typeof(object);
            }

            public override bool CanWrite
            {
                get { return false; }
            }

            public override object ReadJson(Newtonsoft.Json.JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                return ToPlain(JToken.ReadFrom(reader));
            }

            public override void WriteJson(Newtonsoft.Json.JsonWriter writer, object value, JsonSerializer serializer)
            {
                throw new NotSupportedException();
            }

            private static object ToPlain(JToken token)
            {
                switch (token.Type)
                {
                    case JTokenType.Object:
                        Dictionary<string, object> dict = new Dictionary<string, object>();
                        foreach (JProperty property in ((JObject)token).Properties())
                            dict[property.Name] = ToPlain(property.Value);
                        return dict;
                    case JTokenType.Array:
                        JArray array = (JArray)token;
                        object[] items = new object[array.Count];
                        for (int i = 0; i < items.Length; i++)
                            items[i] = ToPlain(array[i]);
                        return items;
                    case JTokenType.Integer:
                        object number = ((JValue)token).Value;
                        if (number is long && (long)number >= int.MinValue && (long)number <= int.MaxValue)
                            return (int)(long)number;
                        return number;
                    case JTokenType.Float:
                        return token.Value<double>();
                    case JTokenType.Null:
                    case JTokenType.Undefined:
                        return null;
                    default:
                        return ((JValue)token).Value;
                }
            }
        }
    }
}
