// Stand-in for the commercial code editor's tag over a range of a snapshot.
namespace ActiproSoftware.Text.Tagging
{
  public class TagSnapshotRange<T> where T : ITag
  {
    public TagSnapshotRange(TextSnapshotRange snapshotRange, T tag)
    {
      SnapshotRange = snapshotRange;
      Tag = tag;
    }

    public TextSnapshotRange SnapshotRange { get; }

    public T Tag { get; }
  }
}
