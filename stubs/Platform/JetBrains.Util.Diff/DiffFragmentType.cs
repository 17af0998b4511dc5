// Stand-in for the platform's kind of a run of lines in a difference of two texts.
namespace JetBrains.Util.Diff
{
  public enum DiffFragmentType
  {
    NotChanged,
    /// <summary>Lines that the new text has and the old one hasn't.</summary>
    Inserted,
    /// <summary>Lines that the old text has and the new one hasn't.</summary>
    Deleted,
    /// <summary>Lines of the old text that the new text has others in place of.</summary>
    Modified
  }
}
