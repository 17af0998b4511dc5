// Stand-in for the memory unit-testing framework's serializer of the queries, results and exceptions that travel
// between client and server as bytes: the framework's binary formatter, with types bound across framework versions.
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace JetBrains.dotMemoryUnit.Client
{
  public static class Serializer
  {
    public static byte[] Serialize(object value)
    {
      using (var stream = new MemoryStream())
      {
        new BinaryFormatter().Serialize(stream, value);
        return stream.ToArray();
      }
    }

    public static T Deserialize<T>(byte[] data)
    {
      using (var stream = new MemoryStream(data))
        return (T) new BinaryFormatter {Binder = new TypeVersionBinder()}.Deserialize(stream);
    }

    /// <summary>Reads the argument from the bytes, calls the function with it and gives back its result as bytes.</summary>
    public static byte[] Call<TArgument, TResult>(byte[] data, Func<TArgument, TResult> function) => Serialize(function(Deserialize<TArgument>(data)));
  }
}
