// Stand-in for the platform's marshallers of common shapes.
using System;
using System.Collections.Generic;

namespace JetBrains.Util.PersistentMap
{
  public static class UnsafeMarshallers
  {
    public static readonly IUnsafeMarshaller<Guid> GuidMarshaller =
      new UniversalMarshaller<Guid>(reader => new Guid(reader.ReadBytes(16)), (writer, value) => writer.Write(value.ToByteArray()));

    public static readonly IUnsafeMarshaller<string> UnicodeStringMarshaller =
      new UniversalMarshaller<string>(reader => reader.ReadString(), (writer, value) => writer.Write(value));

    public static readonly IUnsafeMarshaller<int> IntMarshaller = new UniversalMarshaller<int>(reader => reader.ReadInt(), (writer, value) => writer.Write(value));

    /// <summary>Writes the count (-1 for null) and then each item; reads them into the collection
    /// that the factory makes for that count.</summary>
    public static IUnsafeMarshaller<TCollection> GetCollectionMarshaller<T, TCollection>(IUnsafeMarshaller<T> itemMarshaller, Func<int, TCollection> factory)
      where TCollection : ICollection<T>
    {
      return new UniversalMarshaller<TCollection>(
        reader =>
        {
          var count = reader.ReadInt();
          if (count < 0)
            return default(TCollection);
          var collection = factory(count);
          for (var i = 0; i < count; i++)
            collection.Add(itemMarshaller.Unmarshal(reader));
          return collection;
        },
        (writer, value) =>
        {
          if (value == null)
          {
            writer.Write(-1);
            return;
          }
          writer.Write(value.Count);
          foreach (var item in value)
            itemMarshaller.Marshal(writer, item);
        });
    }
  }
}
