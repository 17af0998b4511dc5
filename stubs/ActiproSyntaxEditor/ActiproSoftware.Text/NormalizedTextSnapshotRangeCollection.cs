// Stand-in for the commercial code editor's collection of ranges of a snapshot that a tagger is asked for.
using System.Collections.Generic;

namespace ActiproSoftware.Text
{
  public class NormalizedTextSnapshotRangeCollection : List<TextSnapshotRange>
  {
    public NormalizedTextSnapshotRangeCollection(IEnumerable<TextSnapshotRange> ranges) : base(ranges)
    {
    }
  }
}
