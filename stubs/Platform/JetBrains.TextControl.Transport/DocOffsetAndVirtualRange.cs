// Stand-in for the platform's range of a text control's document, virtual spaces included.
namespace JetBrains.TextControl.Transport
{
  public struct DocOffsetAndVirtualRange
  {
    public DocOffsetAndVirtualRange(DocOffsetAndVirtual start, DocOffsetAndVirtual end)
    {
      Start = start;
      End = end;
    }

    /// <summary>Where the range starts (its anchor).</summary>
    public DocOffsetAndVirtual Start { get; }

    /// <summary>Where it ends (the caret's side).</summary>
    public DocOffsetAndVirtual End { get; }
  }
}
