// Stand-in for the platform's range between two positions of a text control: equal when both ends stand at the same
// offsets of the document.
namespace JetBrains.TextControl.Coords
{
  public readonly struct TextControlPosRange : System.IEquatable<TextControlPosRange>
  {
    public TextControlPosRange(ITextControlPos start, ITextControlPos end)
    {
      Start = start;
      End = end;
    }

    /// <summary>Where the range starts (its anchor).</summary>
    public ITextControlPos Start { get; }

    /// <summary>Where it ends (the caret's side).</summary>
    public ITextControlPos End { get; }

    public bool Equals(TextControlPosRange other) =>
      Start?.ToDocOffset() == other.Start?.ToDocOffset() && End?.ToDocOffset() == other.End?.ToDocOffset();

    public override bool Equals(object obj) => obj is TextControlPosRange other && Equals(other);

    public override int GetHashCode() => ((Start?.ToDocOffset() ?? -1) * 397) ^ (End?.ToDocOffset() ?? -1);
  }
}
