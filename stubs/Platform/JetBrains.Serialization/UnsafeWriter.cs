// Stand-in for the platform's binary writer of plain values (the newer serialization namespace), written over a stream;
// a thread's writer into memory is taken with NewThreadLocalWriter.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;

using JetBrains.Util.PersistentMap;

namespace JetBrains.Serialization
{
  /// <summary>The older namespace's writer, with what the newer one adds.</summary>
  public class UnsafeWriter : JetBrains.Util.PersistentMap.UnsafeWriter
  {
    public UnsafeWriter(Stream stream) : base(stream)
    {
    }

    public void Write(Guid value) => Write(value.ToByteArray());

    /// <summary>The count (-1 for null), then each item as the item writer writes it.</summary>
    public void WriteCollection<T, TContext>(ICollection<T> items, TContext context, UnsafeReaderWriterEx.WriteDelegate<T, TContext> writeItem)
    {
      if (items == null)
      {
        Write(-1);
        return;
      }
      Write(items.Count);
      foreach (var item in items)
        writeItem(this, item, context);
    }

    /// <summary>A writer into memory for this thread; what it wrote is read through the cookie until it is
    /// disposed.</summary>
    public static Cookie NewThreadLocalWriter() => new Cookie();

    public sealed class Cookie : IDisposable
    {
      private readonly MemoryStream myStream = new MemoryStream();
      private GCHandle myPinned;

      public Cookie()
      {
        Writer = new UnsafeWriter(myStream);
      }

      public UnsafeWriter Writer { get; }

      public int Count
      {
        get
        {
          Writer.Flush();
          return (int) myStream.Length;
        }
      }

      /// <summary>The bytes written so far, pinned until the cookie is disposed.</summary>
      public unsafe byte* Data
      {
        get
        {
          Writer.Flush();
          if (myPinned.IsAllocated)
            myPinned.Free();
          myPinned = GCHandle.Alloc(myStream.GetBuffer(), GCHandleType.Pinned);
          return (byte*) myPinned.AddrOfPinnedObject();
        }
      }

      public byte[] ToArray()
      {
        Writer.Flush();
        return myStream.ToArray();
      }

      public void Dispose()
      {
        if (myPinned.IsAllocated)
          myPinned.Free();
        Writer.Dispose();
      }
    }
  }
}
