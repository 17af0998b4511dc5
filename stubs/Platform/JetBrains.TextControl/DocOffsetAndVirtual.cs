// Stand-in for the platform's offset in a text control's document, with the virtual spaces after a line's end (none
// here).
namespace JetBrains.TextControl
{
  public readonly struct DocOffsetAndVirtual
  {
    public DocOffsetAndVirtual(int offset)
    {
      Offset = offset;
    }

    public int Offset { get; }

    /// <summary>The offset kept between the two given.</summary>
    public DocOffsetAndVirtual Limited(JetBrains.DocumentModel.DocOffset min, JetBrains.DocumentModel.DocOffset max) =>
      new DocOffsetAndVirtual(System.Math.Max(min, System.Math.Min(max, Offset)));
  }
}
