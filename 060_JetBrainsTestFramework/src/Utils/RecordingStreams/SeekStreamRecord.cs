/*
 * Replays a recorded seek and checks that the target stream ends up at the same position as the
 * original.
 */
using System;
using System.IO;

namespace JetBrains.TestFramework.Utils.RecordingStreams
{
  [Serializable]
  public class SeekStreamRecord : StreamRecord
  {
    public long NewPosition { get; set; }
    public long Offset { get; set; }
    public SeekOrigin SeekOrigin { get; set; }

    #region Overrides of StreamRecord

    public override void Play(Stream stream)
    {
      var newPosition = stream.Seek(Offset, SeekOrigin);
      // Example: Offset -4 from End recorded on a 100-byte stream gives 96; replaying it on a
      // 50-byte stream gives 46 and throws.
      if (newPosition != NewPosition)
        throw new InvalidOperationException($"The actual new position after played back Seek operation {newPosition:N0} does not match the recorded position {NewPosition:N0}.");
    }

    #endregion
  }
}
