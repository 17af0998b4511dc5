/*
 * Supplies WPF colors for coverage highlighters by id, with an optional faded variant, and raises
 * a signal when the colors change.
 */
using System.Windows.Media;
using JetBrains.Annotations;
using JetBrains.DataFlow;

namespace JetBrains.dotCover.Vs.Presentation.Highlighting
{
  public interface IVsDocumentCoverageMarkupColorsProvider
  {
    /// <summary>
    /// Because fade defaults to false, callers get the normal color unless they ask for the faded
    /// one.
    /// </summary>
    Color GetColor([NotNull] string highlighterId, bool fade = false);

    [NotNull]
    ISimpleSignal ColorsChanged { get; }
  }
}
