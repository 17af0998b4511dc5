using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters;
using System.Runtime.Serialization.Formatters.Binary;

using JetBrains.Annotations;

namespace JetBrains.Platform.Test.Integration.FrameworkCommon.Server
{
  /// <summary>
  /// This special serialization container is required to enable serialization of not-serializable types within server proxy domain.
  /// 
  /// Server proxy objects run within custom app domain with the SerializationBinder, which delegates type resolution to the default app domain.
  /// Such container will serialize all its content as just byte array.
  /// 
  /// Please use it as follows:
  /// 
  /// [Serializable]
  /// public class TaskException
  /// {
  ///   [CanBeNull] private CustomSerializationContainer myExceptionData;
  ///   
  ///   [CanBeNull] public Exception ExceptionData { get {return (Exception) myExceptionData.Unwrap ();} set { myExceptionData = CustomSerializationContainer.Wrap (value);} }
  /// }
  /// </summary>
  [Serializable]
  public class CustomSerializationContainer
  {
    private readonly byte[] myBytes;

    private CustomSerializationContainer(object value)
    {
      myBytes = Serialize(value);
    }

    public object Unwrap()
    {
      return Deserialize(myBytes);
    }

    public static CustomSerializationContainer Wrap(object value)
    {
      return new CustomSerializationContainer(value);
    }

    public static object Unwrap(object value)
    {
      var bc = value as CustomSerializationContainer;
      return bc == null ? value : bc.Unwrap();
    }

    public static object[] WrapArray([CanBeNull]object[] methodParams)
    {
      if (methodParams == null) return null;
      
      return methodParams.Select(p => (object)Wrap(p)).ToArray();
    }
    
    public static object[] UnwrapArray([CanBeNull]object[] methodParams)
    {
      if (methodParams == null) return null;
      
      return methodParams.Select(p => Unwrap(p)).ToArray();
    }


    private static byte[] Serialize(object value)
    {
      if (value == null) return null;

      var binaryFormatter = new BinaryFormatter {AssemblyFormat = FormatterAssemblyStyle.Simple};
      using (var ms = new MemoryStream())
      {
        binaryFormatter.Serialize(ms, value);
        return ms.ToArray();
      }
    }

    private static object Deserialize(byte[] data)
    {
      if (data == null) return null;
      
      var binaryFormatter = new BinaryFormatter
      {
        Binder = CurrentDomainBinder.Instance,
        AssemblyFormat = FormatterAssemblyStyle.Simple
      };
      
      using (var ms = new MemoryStream(data))
      {
        return binaryFormatter.Deserialize(ms);
      }
    }

    private class CurrentDomainBinder : SerializationBinder
    {
      public static readonly SerializationBinder Instance = new CurrentDomainBinder();

      public override Type BindToType(string assemblyName, string typeName)
      {
        foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
        {
          if (assembly.FullName == assemblyName)
          {
            return assembly.GetType(typeName);
          }
        }

        return null;
      }
    }
  }
}
