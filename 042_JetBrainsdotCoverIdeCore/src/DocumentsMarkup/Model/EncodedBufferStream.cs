/*
 * Presents a text buffer as a forward-only read stream of its bytes in a given encoding, with the
 * encoding's preamble first. Each Read serves the remaining preamble bytes, then bytes left over
 * from the previous chunk, then encodes a fresh chunk of at most count characters. Encoded bytes
 * that do not fit are kept for the next call.
 */
using System;
using System.IO;
using System.Text;
using JetBrains.Text;

namespace JetBrains.dotCover.Ide.Core.DocumentsMarkup.Model
{
  internal class EncodedBufferStream : Stream
  {
    private readonly IBuffer myBuffer;
    private readonly Encoding myEncoding;
    /// <summary>
    /// Counts the bytes handed out, preamble included. Comparing it with the preamble length tells
    /// whether the preamble is finished.
    /// </summary>
    private long myPosition;
    private int myBufferPosition;

    private char[] myTextBuffer;
    private byte[] myEncodedBuffer;
    /// <summary>
    /// These are the trailing bytes of myEncodedBuffer not yet returned, so they are copied from
    /// the end of that array.
    /// </summary>
    private int myUnreadEncodedBytes;

    public EncodedBufferStream(IBuffer buffer, Encoding encoding)
    {
      myBuffer = buffer;
      myEncoding = encoding;
    }

    public override void Flush()
    {
      /*NOP*/
    }

    public override long Seek(long offset, SeekOrigin origin)
    {
      throw new NotSupportedException();
    }

    public override void SetLength(long value)
    {
      throw new NotSupportedException();
    }

    public override int Read(byte[] buffer, int offset, int count)
    {
      if(buffer == null)
        throw new ArgumentNullException(nameof(buffer));
      if(offset < 0)
        throw new ArgumentOutOfRangeException(nameof(offset));
      if(count < 0 || (buffer.Length - offset) < count)
        throw new ArgumentOutOfRangeException(nameof(count));

      var preambleBuffer = myEncoding.GetPreamble();
      var read = 0;
      if(myPosition < preambleBuffer.Length)
      {
        var x = Math.Min(count, preambleBuffer.Length - (int)myPosition);
        Array.Copy(preambleBuffer, myPosition, buffer, offset, x);
        read += x;
        myPosition += x;
        offset += x;
        count -= x;
      }
      if(count == 0)
        return read;

      if(myUnreadEncodedBytes > 0)
      {
        var x = Math.Min(count, myUnreadEncodedBytes);
        Array.Copy(myEncodedBuffer, myEncodedBuffer.Length - myUnreadEncodedBytes, buffer, offset, x);
        read += x;
        myPosition += x;
        myUnreadEncodedBytes -= x;
        count -= x;
        offset += x;
      }
      if(count == 0)
        return read;

      // Example: UTF-8 with a 3-byte preamble and the text "héllo", read 4 bytes at a time. The
      // first call gives the 3 preamble bytes and "h". The second encodes "éllo" into 5 bytes,
      // returns 4 and keeps 1. The third returns that byte, finds m is 0, and returns 1. Once the
      // text and the leftovers are used up, Read returns 0.
      var m = Math.Min(count, myBuffer.Length - myBufferPosition);
      if(myTextBuffer == null || myTextBuffer.Length < count)
        myTextBuffer = new char[count];
      myBuffer.CopyTo(myBufferPosition, myTextBuffer, 0, m);
      myBufferPosition += m;
      myEncodedBuffer = myEncoding.GetBytes(myTextBuffer, 0, m);

      var x1 = Math.Min(count, myEncodedBuffer.Length);
      Array.Copy(myEncodedBuffer, 0, buffer, offset, x1);
      myUnreadEncodedBytes = myEncodedBuffer.Length - x1;
      read += x1;
      myPosition += x1;
      return read;
    }

    public override void Write(byte[] buffer, int offset, int count)
    {
      throw new NotSupportedException();
    }

    public override bool CanRead => true;
    public override bool CanSeek => false;
    public override bool CanWrite => false;

    public override long Length => throw new NotSupportedException();

    public override long Position
    {
      get
      {
        return myPosition;
      }
      set
      {
        throw new NotSupportedException();
      }
    }
  }
}
