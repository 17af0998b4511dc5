// Stand-in for the memory profiler's storage of caches shared by the scopes of a snapshot: items by name and format
// version.
using System;
using JetBrains.Common.Util;

namespace JetBrains.dotMemory.Dal.Interface
{
  public interface ISharedCacheDataStorage
  {
    void Write(string name, Version formatVersion, Action<IContentWriter> writeAction);

    bool Contains(string name, Version formatVersion);

    bool Read(string name, Version formatVersion, Action<IContentReader> readAction);

    bool Delete(string name, Version formatVersion);

    T GetOrCreate<TW, T>(string name, Version formatVersion, IExecutionController executionController, Func<IExecutionController, TW> create,
      Action<TW, IContentWriter, IExecutionController> write, Func<IContentReader, IExecutionController, T> read) where TW : T;
  }
}
