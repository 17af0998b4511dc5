// Stand-in for the platform's offset in a document's text, as a number of its own kind.
namespace JetBrains.DocumentModel
{
  public readonly struct DocOffset
  {
    private readonly int myValue;

    private DocOffset(int value)
    {
      myValue = value;
    }

    /// <summary>The offset of the text's start.</summary>
    public static readonly DocOffset O = new DocOffset(0);

    /// <summary>The offset one past this one.</summary>
    public DocOffset Plus1() => new DocOffset(myValue + 1);

    public static DocOffset operator -(DocOffset offset, int count) => new DocOffset(offset.myValue - count);

    public static explicit operator DocOffset(int value) => new DocOffset(value);

    public static implicit operator int(DocOffset offset) => offset.myValue;
  }
}
