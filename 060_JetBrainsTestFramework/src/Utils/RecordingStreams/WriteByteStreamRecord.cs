/*
 * Replays a single-byte write by writing the recorded byte to the target stream.
 */
using System;
using System.IO;

namespace JetBrains.TestFramework.Utils.RecordingStreams
{
  [Serializable]
  public class WriteByteStreamRecord : StreamRecord
  {
    public byte Byte { get; set; }

    #region Overrides of StreamRecord

    public override void Play(Stream stream)
    {
      stream.WriteByte(Byte);
    }

    #endregion
  }
}
