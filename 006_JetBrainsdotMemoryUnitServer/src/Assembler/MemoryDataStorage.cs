/*
 * Keeps named, versioned binary blobs in memory behind a single lock. Write runs the caller's
 * serializer against a memory stream and stores the resulting bytes under a key made of the name
 * plus the format version. Read replays those bytes through a content reader, and Delete drops the
 * entry. Keys match only on an exact ordinal name and an equal Version, so one name stored with
 * version 1.0 and again with 2.0 gives two separate entries. GetOrCreate never touches the map.
 */
using System;
using System.Collections.Generic;
using System.IO;
using JetBrains.Annotations;
using JetBrains.Common.Util;
using JetBrains.DataFlow;
using JetBrains.dotMemory.Dal;
using JetBrains.dotMemory.Dal.Interface;
using JetBrains.Lifetimes;
using JetBrains.Util.Logging;

namespace JetBrains.dotMemoryUnit.Server.Assembler
{
  [UsedImplicitly]
  public class MemoryDataStorage : IProbingScopeStateDataStorage
  {
    /// <summary>
    /// Guards myDataKeys; every read and update of the map in this class takes this lock.
    /// </summary>
    private readonly object myKeys2DataMapAccess = new object();
    private readonly Dictionary<DataKey, byte[]> myDataKeys = new Dictionary<DataKey, byte[]>();

    public void Write(string name, Version formatVersion, Action<IContentWriter> writeAction)
    {
      if (name == null) throw new ArgumentNullException("name");
      if (writeAction == null) throw new ArgumentNullException("writeAction");

      var dataKey = new DataKey(name, formatVersion);
      Logger.CatchSilent(() =>
      {
        byte[] bytes;
        // The serializer runs before the lock is taken, so a slow writeAction does not hold up
        // other callers. The bytes are copied out of the stream before the transient lifetime
        // given to the writer ends.
        using (var lifetimeDefinition = new TransientLifetime("Write"))
        {
          var stream = new MemoryStream();
          var writer = new ContentWriter(lifetimeDefinition.Lifetime, stream);
          writeAction(writer);
          bytes = stream.ToArray();
        }

        lock (myKeys2DataMapAccess)
        {
          // The duplicate check and the Add sit in one lock region, so two concurrent writes of
          // the same key cannot both pass the check. C# locks are reentrant, so the nested lock
          // inside Contains does not deadlock.
          if (Contains(name, formatVersion))
            throw new ArgumentException();
          myDataKeys.Add(dataKey, bytes);
        }
      });
    }

    public bool Contains([NotNull] string name, Version formatVersion)
    {
      if (name == null) throw new ArgumentNullException("name");
      lock (myKeys2DataMapAccess)
      {
        return myDataKeys.ContainsKey(new DataKey(name, formatVersion));
      }
    }

    public bool Read(string name, Version formatVersion, Action<IContentReader> readAction)
    {
      if (name == null)
        throw new ArgumentNullException("name");
      if (readAction == null)
        throw new ArgumentNullException("readAction");

      bool result = false;
      var key = new DataKey(name, formatVersion);
      lock (myKeys2DataMapAccess)
      {
        // readAction runs while the lock is held, so writes, deletes and other reads wait until it
        // returns. result becomes true only after readAction returns without throwing.
        if (myDataKeys.TryGetValue(key, out var bytes))
        {
          Logger.CatchSilent(() =>
          {
            using (var lifetimeDefinition = new TransientLifetime("Read"))
            {
              var stream = new MemoryStream(bytes);
              var reader = new ContentReader(lifetimeDefinition.Lifetime, stream);
              readAction(reader);
              result = true;
            }
          });
        }
      }

      return result;
    }

    public bool Delete(string name, Version formatVersion)
    {
      // There is no explicit null check here; a null name or version is rejected by the DataKey
      // constructor instead.
      var dataKey = new DataKey(name, formatVersion);
      bool result = false;
      lock (myKeys2DataMapAccess)
      {
        if (myDataKeys.ContainsKey(dataKey))
        {
          myDataKeys.Remove(dataKey);
          result = true;
        }

        return result;
      }
    }

    public T GetOrCreate<TW, T>(
      string name,
      Version formatVersion,
      IExecutionController executionController,
      Func<IExecutionController, TW> create,
      Action<TW, IContentWriter, IExecutionController> write,
      Func<IContentReader, IExecutionController, T> read) where TW : T
    {
      // Calls create with the null execution controller and returns what it gives. The name,
      // version, write and read arguments are not used, so every call builds a new object and
      // nothing is stored.
      return create(NullExecutionController.Instance);
    }

    private class DataKey : IEquatable<DataKey>
    {
      private readonly string myKey;
      private readonly Version myVersion;

      public DataKey([NotNull] string key, [NotNull] Version version)
      {
        myKey = key ?? throw new ArgumentNullException("key");
        myVersion = version ?? throw new ArgumentNullException("version");
      }

      public bool Equals(DataKey other)
      {
        if (ReferenceEquals(null, other)) return false;
        if (ReferenceEquals(this, other)) return true;

        return Equals(myVersion, other.myVersion) && string.Equals(myKey, other.myKey, StringComparison.Ordinal);
      }

      public override bool Equals(object other)
      {
        return Equals(other as DataKey);
      }

      public override int GetHashCode()
      {
        // Multiplies the version hash by 397 and xors in the name hash. Equal keys give equal
        // hashes because the default string hash agrees with the ordinal comparison used in
        // Equals.
        return myVersion.GetHashCode() * 397 ^ myKey.GetHashCode();
      }
    }
  }
}
