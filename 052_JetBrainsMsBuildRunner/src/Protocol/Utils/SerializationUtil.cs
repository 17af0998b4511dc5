using JetBrains.Annotations;
using Newtonsoft.Json;

namespace JetBrains.MsBuildRunner.Protocol.Utils
{
    public static class SerializationUtil
    {
        [NotNull]
        public static string Serialize<T>([NotNull] this T obj)
        {
            var jsonStr = JsonConvert.SerializeObject(obj);
            return jsonStr.Replace("\"", "\\u022").Replace(" ", "\\u020");
        }

        [CanBeNull]
        public static T Deserialize<T>([CanBeNull] string value)
        {
            // Null or empty input returns default(T), for example null for a reference type.
            if (string.IsNullOrEmpty(value))
            {
                return default(T);
            }

            var jsonStr = value.Replace("\\u022", "\"").Replace("\\u020", " ");
            return (T) JsonConvert.DeserializeObject(jsonStr, typeof (T));
        }
    }
}
