/*
 * Builds adornment presentations only for statements whose coverage details are of the simple
 * kind. For any other kind it reports failure, so a caller can try another factory. The
 * presentation is coloured by covered or uncovered status through a private parameter class. That
 * class maps the details to one of two highlighter ids, with fading always off. One colours
 * provider is shared by every presentation this factory creates.
 */
using JetBrains.DataFlow;
using JetBrains.dotCover.Ide.Core.DocumentsMarkup.Model.Interface;
using JetBrains.ProjectModel;

namespace JetBrains.dotCover.Vs.Presentation.Highlighting.TextAdornments
{
  [SolutionComponent]
  internal class SimpleCoverageAdornmentPresentationFactory : IVsDocumentCoverageAdornmentPresentationFactory
  {
    private readonly IVsDocumentCoverageMarkupColorsProvider myColorsProvider;

    public SimpleCoverageAdornmentPresentationFactory(IVsDocumentCoverageMarkupColorsProvider colorsProvider)
    {
      myColorsProvider = colorsProvider;
    }

    public bool TryCreatePresentation(Lifetime lifetime, StatementCoverageInfo statementCoverageInfo, out IVsDocumentCoverageAdornmentPresentation presentation)
    {
      presentation = null;

      // A null result means the details are of another kind: return false with presentation left
      // null.
      var simpleParameters = statementCoverageInfo.TryCastCoverageDetails<SimpleCoverageDetails>();
      if (simpleParameters == null)
        return false;

      // The parameter object and the presentation share the caller's lifetime, so both stop
      // reacting to changes when it ends.
      var brushParameters = new AdornmentBrushParameters(lifetime, simpleParameters.CoverageDetails);
      presentation = new CoverageAdornmentPresentation(lifetime, myColorsProvider, brushParameters);

      return true;
    }

    private class AdornmentBrushParameters : CoverageAdornmentPresentation.AdornmentBrushParametersBase
    {
      private readonly SimpleCoverageDetails myCoverageDetails;

      public AdornmentBrushParameters(Lifetime lifetime, SimpleCoverageDetails coverageDetails)
        : base(lifetime)
      {
        myCoverageDetails = coverageDetails;
      }

      /// <summary>
      /// The colours provider is asked with this id, chosen from IsCovered each time the colour is
      /// looked up.
      /// </summary>
      public override string HighlighterId
      {
        get
        {
          return myCoverageDetails.IsCovered
            ? "dotCover Code Highlighter (Covered)"
            : "dotCover Code Highlighter (Uncovered)";
        }
      }

      public override bool FadingNeeded
      {
        // Simple coverage is never shown faded.
        get { return false; }
      }
    }
  }
}
