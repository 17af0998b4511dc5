// Stand-in for the platform's reader of serialized values: rebuilds an object saved in a structured storage by its constructor that takes the storage.
using System;
using System.Linq;
using JetBrains.Lifetimes;
using JetBrains.Util.Storage.StructuredStorage;

namespace JetBrains.Build.Serialization
{
  public class SerializedValuesResolver
  {
    private readonly IStructuredStorage myStorage;

    /// <summary>The callers pass null for the second and fourth arguments; this resolver reads the storage alone.</summary>
    public SerializedValuesResolver(Lifetime lifetime, object unused1, IStructuredStorage storage, object unused2)
    {
      myStorage = storage;
    }

    /// <summary>The one value of type T in the storage: its child storage named after the type.</summary>
    public T Resolve<T>()
    {
      var saved = myStorage.GetChildren(typeof(T).Name).Single();
      return (T) Activator.CreateInstance(typeof(T), saved);
    }
  }
}
