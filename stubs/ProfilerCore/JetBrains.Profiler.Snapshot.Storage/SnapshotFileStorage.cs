// Stand-in for the profiler's snapshot storage over one file: a little-endian uint magic, an int count of sections, then
// each section as an int type, a long size and that many bytes. The file stays open (shared as asked) until disposed.
using System.Collections.Generic;
using System.IO;

namespace JetBrains.Profiler.Snapshot.Storage
{
  internal sealed class SnapshotFileStorage : ISnapshotStorage
  {
    private readonly FileStream myStream;

    public SnapshotFileStorage(string path, FileShare share)
    {
      myStream = new FileStream(path, FileMode.Open, FileAccess.Read, share);
      var reader = new BinaryReader(myStream);
      Magic = reader.ReadUInt32();
      var count = reader.ReadInt32();
      var sections = new List<ISnapshotSection>(count);
      for (var i = 0; i < count; i++)
      {
        var type = reader.ReadInt32();
        var size = reader.ReadInt64();
        sections.Add(new Section(this, type, myStream.Position, size));
        myStream.Seek(size, SeekOrigin.Current);
      }
      if (myStream.Position > myStream.Length)
        throw new InvalidDataException("The snapshot file '" + path + "' is cut short.");
      Sections = sections;
    }

    public uint Magic { get; }

    public IList<ISnapshotSection> Sections { get; }

    public void Dispose() => myStream.Dispose();

    private sealed class Section : ISnapshotSection
    {
      private readonly SnapshotFileStorage myStorage;
      private readonly long myOffset;

      public Section(SnapshotFileStorage storage, int type, long offset, long size)
      {
        myStorage = storage;
        Type = type;
        myOffset = offset;
        Size = size;
      }

      public int Type { get; }

      public long Size { get; }

      public BinaryReader GetReader()
      {
        var data = new byte[Size];
        lock (myStorage.myStream)
        {
          myStorage.myStream.Position = myOffset;
          var read = 0;
          while (read < data.Length)
          {
            var n = myStorage.myStream.Read(data, read, data.Length - read);
            if (n == 0)
              throw new EndOfStreamException();
            read += n;
          }
        }
        return new BinaryReader(new MemoryStream(data, false));
      }
    }
  }
}
