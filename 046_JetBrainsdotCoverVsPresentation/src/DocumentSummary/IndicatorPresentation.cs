/*
 * Immutable result of a presentation factory: icon, tooltip lines, popup action group and whether
 * the icon should be dimmed.
 */
using JetBrains.UI.Icons;
using JetBrains.UI.RichText;

namespace JetBrains.dotCover.Vs.Presentation.DocumentSummary
{
  internal class IndicatorPresentation : IDocumentCoverageErrorStripeIndicatorPresentation
  {
    public IconId IconId { get; }
    /// <summary>
    /// When true, the indicator draws its icon at half opacity.
    /// </summary>
    public bool Faded { get; }
    public RichTextBlock TooltipContent { get; }
    public string PopupActionGroupId { get; }

    public IndicatorPresentation(RichTextBlock tooltipContent, string popupActionGroupId, IconId iconId,
      bool faded)
    {
      TooltipContent = tooltipContent;
      PopupActionGroupId = popupActionGroupId;
      IconId = iconId;
      Faded = faded;
    }
  }
}
