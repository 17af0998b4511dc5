// Stand-in for the platform's message serialization, handed on to Json.NET: serializable types travel
// as their fields (as a binary formatter would send them), each object of another type than the one
// declared names its type, and dictionaries whose keys are not text travel as lists of pairs.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace JetBrains.Util.Threading.Mmf
{
  internal static class SharedMemoryMessageSerializer
  {
    private static readonly JsonSerializerSettings ourSettings = new JsonSerializerSettings
    {
      TypeNameHandling = TypeNameHandling.Auto,
      ContractResolver = new FieldsResolver(),
      SerializationBinder = new RuntimeNeutralBinder()
    };

    public static byte[] Serialize<T>(T message) => Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(message, typeof(T), ourSettings));

    public static T Deserialize<T>(byte[] bytes) => JsonConvert.DeserializeObject<T>(Encoding.UTF8.GetString(bytes), ourSettings);

    private class FieldsResolver : DefaultContractResolver
    {
      public FieldsResolver()
      {
        IgnoreSerializableAttribute = false;
      }

      protected override JsonContract CreateContract(Type objectType)
      {
        var dictionary = objectType.GetInterfaces().Concat(new[] {objectType})
          .FirstOrDefault(x => x.IsGenericType && x.GetGenericTypeDefinition() == typeof(IDictionary<,>));
        var keyType = dictionary?.GetGenericArguments()[0];
        if (keyType != null && keyType != typeof(string) && !keyType.IsPrimitive && !keyType.IsEnum)
          return CreateArrayContract(objectType);
        return base.CreateContract(objectType);
      }

      // Fields are set even where they are read-only, as a formatter sets them.
      protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
      {
        var property = base.CreateProperty(member, memberSerialization);
        if (member is FieldInfo field && !field.IsLiteral)
        {
          property.Writable = true;
          property.ValueProvider = new ReflectionValueProvider(field);
        }
        return property;
      }
    }

    // Names types of the runtime's core library without an assembly, so that Mono and .NET read
    // each other's names.
    private class RuntimeNeutralBinder : ISerializationBinder
    {
      public void BindToName(Type serializedType, out string assemblyName, out string typeName)
      {
        assemblyName = serializedType.Assembly == typeof(object).Assembly ? null : serializedType.Assembly.GetName().Name;
        typeName = !serializedType.IsGenericType || serializedType.IsGenericTypeDefinition
          ? serializedType.FullName
          : serializedType.GetGenericTypeDefinition().FullName + "[" + string.Join(",", serializedType.GetGenericArguments().Select(x => "[" + QualifiedName(x) + "]")) + "]";
      }

      public Type BindToType(string assemblyName, string typeName) => Type.GetType(assemblyName == null ? typeName : typeName + ", " + assemblyName, true);

      private string QualifiedName(Type type)
      {
        BindToName(type, out var assemblyName, out var typeName);
        return assemblyName == null ? typeName : typeName + ", " + assemblyName;
      }
    }
  }
}
