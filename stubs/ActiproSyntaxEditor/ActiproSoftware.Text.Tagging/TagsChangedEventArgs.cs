// Stand-in for the commercial code editor's news that the tags of a range changed.
using System;

namespace ActiproSoftware.Text.Tagging
{
  public class TagsChangedEventArgs : EventArgs
  {
    public TagsChangedEventArgs(TextSnapshotRange snapshotRange)
    {
      SnapshotRange = snapshotRange;
    }

    public TextSnapshotRange SnapshotRange { get; }
  }
}
