// Stand-in for the platform's session of gutter marks in lines: the lines the IDE's side asks the marks of, and the
// marks the backend answers with.
using System.Collections.Generic;
using System.Collections.Immutable;
using JetBrains.DataFlow;

namespace JetBrains.TextControl.DocumentMarkup.GutterMarksTransport
{
  public class GutterMarksInLinesSession
  {
    public IProperty<ImmutableArray<LineRequest>> BwdLinesRequest { get; } =
      new Property<ImmutableArray<LineRequest>>("GutterMarksInLinesSession.BwdLinesRequest");

    public IProperty<IList<LineGlyphInfo>> FwdGlyphsInLinesResponse { get; } =
      new Property<IList<LineGlyphInfo>>("GutterMarksInLinesSession.FwdGlyphsInLinesResponse");
  }
}
