/*
 * Supplies one solid brush for coverage adornments, coloured by the colours provider from the
 * parameters' highlighter id and fading flag. The brush object stays the same; its Color is
 * reassigned in place when the parameters signal a change or the provider's colours change. Shapes
 * already filled with it therefore repaint without being recreated.
 */
using System.Windows.Media;
using JetBrains.DataFlow;

namespace JetBrains.dotCover.Vs.Presentation.Highlighting.TextAdornments
{
  internal class CoverageAdornmentPresentation : IVsDocumentCoverageAdornmentPresentation
  {
    private readonly IVsDocumentCoverageMarkupColorsProvider myColorsProvider;
    private readonly IAdornmentBrushParameters myBrushParameters;

    public Brush AdornmentBrush { get; private set; }

    public CoverageAdornmentPresentation(
      Lifetime lifetime,
      IVsDocumentCoverageMarkupColorsProvider colorsProvider,
      IAdornmentBrushParameters brushParameters)
    {
      // Both fields must be set before the first GetBrushColor call below, because it reads them.
      myColorsProvider = colorsProvider;
      myBrushParameters = brushParameters;

      var brush = new SolidColorBrush(GetBrushColor());
      // Both subscriptions end with the given lifetime, after which the brush keeps its last
      // colour.
      brushParameters.Changed.Advise(lifetime, _ => brush.Color = GetBrushColor());
      colorsProvider.ColorsChanged.Advise(lifetime, () => brush.Color = GetBrushColor());

      AdornmentBrush = brush;
    }

    private Color GetBrushColor()
    {
      return myColorsProvider.GetColor(myBrushParameters.HighlighterId, myBrushParameters.FadingNeeded);
    }

    /// <summary>
    /// Common base for parameter objects: it owns a Changed signal bound to the given lifetime, and
    /// derived classes supply the highlighter id and fading flag.
    /// </summary>
    public abstract class AdornmentBrushParametersBase: IAdornmentBrushParameters
    {
      public ISimpleSignal Changed { get; private set; }

      public abstract string HighlighterId { get; }
      public abstract bool FadingNeeded { get; }

      protected AdornmentBrushParametersBase(Lifetime lifetime)
      {
        Changed = new SimpleSignal(lifetime, "AdornmentBrushParametersBase.Changed");
      }
    }
    
    public interface IAdornmentBrushParameters
    {
      string HighlighterId { get; }
      bool FadingNeeded { get; }
      ISimpleSignal Changed { get; }
    }
  }
}
