/*
 * Carries the non-null WPF brush used to paint a coverage text adornment.
 */
using System.Windows.Media;
using JetBrains.Annotations;

namespace JetBrains.dotCover.Vs.Presentation.Highlighting.TextAdornments
{
  public interface IVsDocumentCoverageAdornmentPresentation
  {
    [NotNull]
    Brush AdornmentBrush { get; }
  }
}
