/*
 * Contract for a coverage marker in the editor. The marker draws itself into a WPF drawing visual
 * within a given rectangle, may supply a tooltip, and can open a popup window from a popup context
 * source.
 */
using System.Windows;
using System.Windows.Forms;
using System.Windows.Media;
using JetBrains.Annotations;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.PopupLayout;
using JetBrains.DataFlow;
using JetBrains.UI.RichText;

namespace JetBrains.dotCover.Vs.Presentation.Highlighting
{
  public interface IVsDocumentCoverageMarkerPresentation
  {
    /// <summary>
    /// Drawing takes a lifetime as well as the visual and rectangle.
    /// </summary>
    void DrawMarkerLive([NotNull] Lifetime lifetime, [NotNull] DrawingVisual drawingVisual, Rect rect);

    /// <summary>
    /// Null when the marker has no tooltip.
    /// </summary>
    [CanBeNull]
    RichTextBlock TooltipContent { get; }

    /// <summary>
    /// The owner window may be null.
    /// </summary>
    void ShowPopupWindow([NotNull] PopupWindowContextSource popupWindowContextSource, [CanBeNull] IWin32Window ownerWindow);
  }
}
