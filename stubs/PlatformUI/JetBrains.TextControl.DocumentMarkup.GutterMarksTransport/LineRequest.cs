// Stand-in for the platform's request of a line's gutter marks: the line, the document's ranges it shows and the options.
using JetBrains.Util;
using JetBrains.Util.dataStructures;

namespace JetBrains.TextControl.DocumentMarkup.GutterMarksTransport
{
  public readonly struct LineRequest
  {
    public LineRequest(ref VisualLineIdentity identity, ref FrugalLocalList<TextRange> ranges, ref FrugalLocalList<LineRequestOption> options)
    {
      Identity = identity;
      Ranges = ranges;
      Options = options;
    }

    public VisualLineIdentity Identity { get; }

    public FrugalLocalList<TextRange> Ranges { get; }

    public FrugalLocalList<LineRequestOption> Options { get; }

    public override string ToString() => Identity.ToString();
  }
}
