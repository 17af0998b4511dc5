/*
 * Replays a recorded length change by applying the same length to the target stream.
 */
using System;
using System.IO;

namespace JetBrains.TestFramework.Utils.RecordingStreams
{
  [Serializable]
  public class SetLengthStreamRecord : StreamRecord
  {
    public long NewLength { get; set; }

    #region Overrides of StreamRecord

    public override void Play(Stream stream)
    {
      stream.SetLength(NewLength);
    }

    #endregion
  }
}
