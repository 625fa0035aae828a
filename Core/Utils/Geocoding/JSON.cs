using System.Collections;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Core.Utils.Geocoding
{
    /// <summary>
    /// Decodes a JSON text into plain objects: an object becomes a Hashtable, an array an
    /// ArrayList, a number a long or double, and strings, booleans and null stay as they are.
    /// </summary>
    public static class JSON
    {
        public static object JsonDecode(string json)
        {
            return Convert(JToken.Parse(json));
        }

        private static object Convert(JToken token)
        {
            switch (token.Type)
            {
                case JTokenType.Object:
                    Hashtable table = new Hashtable();
                    foreach (JProperty property in ((JObject)token).Properties())
                    {
                        table[property.Name] = Convert(property.Value);
                    }
                    return table;
                case JTokenType.Array:
                    return new ArrayList(token.Select(Convert).ToList());
                case JTokenType.Null:
                case JTokenType.Undefined:
                    return null;
                default:
                    return ((JValue)token).Value;
            }
        }
    }
}
