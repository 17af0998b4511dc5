// Stand-in for the platform's shared-memory transport: a ring of length-prefixed messages in a
// memory-mapped file that two processes open by name (under /dev/shm where there is one, else in the
// temporary folder). One writer and one reader a channel; each side polls the other's position.
using System;
using System.IO;
using System.IO.MemoryMappedFiles;
using System.Runtime.InteropServices;
using System.Threading;
using JetBrains.Lifetimes;

namespace JetBrains.Util.Threading.Mmf
{
  internal unsafe class SharedMemoryChannel
  {
    // Two positions that only grow, the bytes written and the bytes read, each in its own cache line.
    private const int HeaderSize = 128;

    private readonly string myPath;
    private readonly long myCapacity;
    private readonly MemoryMappedFile myFile;
    private readonly MemoryMappedViewAccessor myView;
    private readonly byte* myBase;

    public SharedMemoryChannel(string name, int capacity)
    {
      myPath = Path.Combine(Directory.Exists("/dev/shm") ? "/dev/shm" : Path.GetTempPath(), name);
      myCapacity = capacity;
      myFile = MemoryMappedFile.CreateFromFile(myPath, FileMode.OpenOrCreate, null, HeaderSize + capacity);
      myView = myFile.CreateViewAccessor(0, HeaderSize + capacity);
      byte* pointer = null;
      myView.SafeMemoryMappedViewHandle.AcquirePointer(ref pointer);
      myBase = pointer + myView.PointerOffset;
    }

    private ref long Written => ref *(long*) myBase;

    private ref long Read => ref *(long*) (myBase + HeaderSize / 2);

    /// <summary>Waits while the ring has no room; gives up when the lifetime ends.</summary>
    public void Write(byte[] message, Lifetime lifetime)
    {
      long size = sizeof(int) + message.Length;
      if (size > myCapacity)
        throw new InvalidOperationException($"A message of {message.Length} bytes does not fit in {myPath} ({myCapacity} bytes)");
      var written = Volatile.Read(ref Written);
      while (myCapacity - (written - Volatile.Read(ref Read)) < size)
      {
        if (!lifetime.IsAlive)
          return;
        Thread.Sleep(1);
      }
      CopyIn(BitConverter.GetBytes(message.Length), written);
      CopyIn(message, written + sizeof(int));
      Volatile.Write(ref Written, written + size);
    }

    /// <summary>The next message, or null when none is waiting.</summary>
    public byte[] TryRead()
    {
      var read = Volatile.Read(ref Read);
      if (Volatile.Read(ref Written) == read)
        return null;
      var length = BitConverter.ToInt32(CopyOut(read, sizeof(int)), 0);
      var message = CopyOut(read + sizeof(int), length);
      Volatile.Write(ref Read, read + sizeof(int) + length);
      return message;
    }

    public void Close()
    {
      myView.SafeMemoryMappedViewHandle.ReleasePointer();
      myView.Dispose();
      myFile.Dispose();
      Unlink();
    }

    /// <summary>Removes the name; both sides keep the memory that they have mapped.</summary>
    public void Unlink()
    {
      try
      {
        File.Delete(myPath);
      }
      catch (IOException)
      {
      }
    }

    private void CopyIn(byte[] bytes, long position)
    {
      var offset = position % myCapacity;
      var first = (int) Math.Min(bytes.Length, myCapacity - offset);
      Marshal.Copy(bytes, 0, (IntPtr) (myBase + HeaderSize + offset), first);
      Marshal.Copy(bytes, first, (IntPtr) (myBase + HeaderSize), bytes.Length - first);
    }

    private byte[] CopyOut(long position, int length)
    {
      var bytes = new byte[length];
      var offset = position % myCapacity;
      var first = (int) Math.Min(length, myCapacity - offset);
      Marshal.Copy((IntPtr) (myBase + HeaderSize + offset), bytes, 0, first);
      Marshal.Copy((IntPtr) (myBase + HeaderSize), bytes, first, length - first);
      return bytes;
    }
  }
}
