/*
 * Replays a recorded buffer write; when the contents were not kept, it writes a zero-filled buffer
 * of the recorded length.
 */
using System;
using System.ComponentModel;
using System.IO;
using JetBrains.Extension;

namespace JetBrains.TestFramework.Utils.RecordingStreams
{
  [Serializable]
  public class WriteBufferStreamRecord : StreamRecord
  {
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public byte[] Buffer { get; set; }
    public ulong BufferLength { get; set; }

    #region Overrides of StreamRecord

    public override void Play(Stream stream)
    {
      var buffer = Buffer;
      // Buffer is hidden from designer serialization, so after a XAML round trip only BufferLength
      // survives and this zero-fill path is taken.
      if (buffer == null)
      {
        buffer = new byte[BufferLength];
      }

      stream.Write(buffer);
    }

    #endregion
  }
}
