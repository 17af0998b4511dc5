// Stand-in for the platform's identity of a laid-out line: its range (its line break left out) and the version of the
// text it was laid out in.
using JetBrains.Util;

namespace JetBrains.TextControl.DocumentMarkup.GutterMarksTransport
{
  public readonly struct VisualLineIdentity
  {
    public VisualLineIdentity(TextRange visualBufferRangeNoLineBreak, int visualBufferSnapshotVersion)
    {
      VisualBufferRangeNoLineBreak = visualBufferRangeNoLineBreak;
      VisualBufferSnapshotVersion = visualBufferSnapshotVersion;
    }

    public TextRange VisualBufferRangeNoLineBreak { get; }

    public int VisualBufferSnapshotVersion { get; }

    public override string ToString() => $"{VisualBufferRangeNoLineBreak} v{VisualBufferSnapshotVersion}";
  }
}
