/*
 * Tests RecordingStream, which records each write, seek and length change on a wrapped stream as a
 * replayable record. Replaying the records onto a new stream rebuilds the bytes, or zeros of the
 * same lengths when contents were not kept. A seek record fails when the target stream's end
 * differs from the one recorded.
 */
using System.IO;
using System.Linq;
using JetBrains.TestFramework.Utils.RecordingStreams;
using NUnit.Framework;

namespace JetBrains.TestFramework.Tests
{
  [TestFixture]
  public class RecordingStreamTests
  {
    /// <summary>
    /// Trace: writing bytes 2,3,4 gives [2,3,4], and 9 gives [2,3,4,9]. Setting Position 1 and
    /// writing 7 gives [2,7,4,9]. SetLength 6 gives [2,7,4,9,0,0], and seeking to the end and
    /// writing 8,8 gives eight bytes.
    /// </summary>
    private static RecordingStream Record(bool withContents)
    {
      var recording = new RecordingStream(new MemoryStream(), withContents);
      recording.Write(new byte[] {1, 2, 3, 4, 5}, 1, 3);
      recording.WriteByte(9);
      recording.Position = 1;
      recording.Write(new byte[] {7}, 0, 1);
      recording.SetLength(6);
      recording.Seek(0, SeekOrigin.End);
      recording.Write(new byte[] {8, 8}, 0, 2);
      return recording;
    }

    private static byte[] Play(StreamRecordSet records)
    {
      var target = new MemoryStream();
      // Records are played in the order they were taken onto a fresh stream.
      foreach (var record in records.Records)
        record.Play(target);
      return target.ToArray();
    }

    [Test]
    public void RecordedWritesReplayOntoAnotherStream()
    {
      var recording = Record(true);

      Assert.That(Play(recording.RecordSet), Is.EqualTo(new byte[] {2, 7, 4, 9, 0, 0, 8, 8}));
      // WriteByte is recorded as a buffer write, and setting Position as a seek, which gives seven
      // records.
      Assert.That(recording.RecordSet.Records.Select(r => r.GetType().Name), Is.EqualTo(new[]
      {
        "WriteBufferStreamRecord", "WriteBufferStreamRecord", "SeekStreamRecord", "WriteBufferStreamRecord",
        "SetLengthStreamRecord", "SeekStreamRecord", "WriteBufferStreamRecord"
      }));
    }

    [Test]
    public void WithoutContentsReplayWritesZerosOfTheRecordedLengths()
    {
      // Without contents, only lengths and positions are kept, so the eight bytes come back as
      // zeros.
      Assert.That(Play(Record(false).RecordSet), Is.EqualTo(new byte[8]));
    }

    [Test]
    public void ReplayFailsWhereTheStreamEndsElsewhere()
    {
      // The seek to the end was recorded at position 6; a stream of 3 bytes ends elsewhere.
      var seekToEnd = (SeekStreamRecord) Record(true).RecordSet.Records[5];

      Assert.That(() => seekToEnd.Play(new MemoryStream(new byte[3])), Throws.InvalidOperationException);
    }
  }
}
