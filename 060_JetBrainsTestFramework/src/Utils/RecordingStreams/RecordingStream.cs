/*
 * Wraps another stream and records each seek, length change and buffer write in RecordSet while
 * passing the call through. The records can later be replayed on another stream with their Play
 * methods. Reads and flushes are passed through without being recorded.
 */
using System.IO;

namespace JetBrains.TestFramework.Utils.RecordingStreams
{
  public class RecordingStream : Stream
  {
    /// <summary>
    /// Records are appended in call order, and that order is the order of replay.
    /// </summary>
    public readonly StreamRecordSet RecordSet = new StreamRecordSet();

    private readonly bool myIsRecordingBufferContents;
    private readonly Stream myUnderlying;
    
    public RecordingStream(Stream underlying, bool isRecordingBufferContents)
    {
      myUnderlying = underlying;
      myIsRecordingBufferContents = isRecordingBufferContents;
    }

    public override void Flush()
    {
      myUnderlying.Flush();
    }

    /// <summary>
    /// Reads are not recorded, so replay reproduces only the stream's structure and written data.
    /// </summary>
    public override int Read(byte[] buffer, int offset, int count)
    {
      return myUnderlying.Read(buffer, offset, count);
    }

    public override long Seek(long offset, SeekOrigin origin)
    {
      // Recorded after the call because the record needs the resulting position; if Seek throws,
      // nothing is recorded.
      var newPosition = myUnderlying.Seek(offset, origin);
      RecordSet.Records.Add(new SeekStreamRecord {SeekOrigin = origin, Offset = offset, NewPosition = newPosition});
      return newPosition;
    }

    public override void SetLength(long value)
    {
      // Recorded before the call, so the record remains even if the underlying SetLength throws.
      RecordSet.Records.Add(new SetLengthStreamRecord { NewLength = value });
      myUnderlying.SetLength(value);
    }

    public override void Write(byte[] buffer, int offset, int count)
    {
      var writeBufferRecord = new WriteBufferStreamRecord { BufferLength = (ulong) count };
      // With contents off, only the byte count is kept and replay writes that many zero bytes.
      if (myIsRecordingBufferContents)
      {
        var contents = new byte[count];
        System.Array.Copy(buffer, offset, contents, 0, count);
        writeBufferRecord.Buffer = contents;
      }

      RecordSet.Records.Add(writeBufferRecord);
      myUnderlying.Write(buffer, offset, count);
    }

    #region Overrides of Stream

    public override bool CanRead => myUnderlying.CanRead;
    public override bool CanSeek => myUnderlying.CanSeek;
    public override bool CanWrite => myUnderlying.CanWrite;
    public override long Length => myUnderlying.Length;

    public override long Position
    {
      get => myUnderlying.Position;
      // Setting Position goes through Seek, so it is recorded as a seek from Begin.
      set => Seek(value, SeekOrigin.Begin);
    }

    #endregion
  }
}
