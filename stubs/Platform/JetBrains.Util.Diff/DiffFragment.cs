// Stand-in for the platform's run of lines in a difference of two texts: its kind and its lines in each text.
namespace JetBrains.Util.Diff
{
  public struct DiffFragment
  {
    public DiffFragment(DiffFragmentType type, TextRange rangeOld, TextRange rangeNew)
    {
      Type = type;
      RangeOld = rangeOld;
      RangeNew = rangeNew;
    }

    public DiffFragmentType Type { get; }

    /// <summary>The lines, by index, in the old text.</summary>
    public TextRange RangeOld { get; }

    /// <summary>The lines, by index, in the new text.</summary>
    public TextRange RangeNew { get; }
  }
}
