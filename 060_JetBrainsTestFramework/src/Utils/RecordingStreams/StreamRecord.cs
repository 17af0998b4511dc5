/*
 * Base type for a single replayable stream operation.
 */
using System.IO;

namespace JetBrains.TestFramework.Utils.RecordingStreams
{
  public abstract class StreamRecord
  {
    public abstract void Play(Stream stream);
  }
}
