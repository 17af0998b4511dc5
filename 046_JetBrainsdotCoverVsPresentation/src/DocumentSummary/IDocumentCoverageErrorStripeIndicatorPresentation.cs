/*
 * Describes a document's coverage indicator on the error stripe: its icon, whether it is faded,
 * its tooltip, and the id of its popup action group.
 */
using JetBrains.Annotations;
using JetBrains.UI.Icons;
using JetBrains.UI.RichText;

namespace JetBrains.dotCover.Vs.Presentation.DocumentSummary
{
  public interface IDocumentCoverageErrorStripeIndicatorPresentation
  {
    [NotNull]
    IconId IconId { get; }
    
    bool Faded { get; }

    [NotNull]
    RichTextBlock TooltipContent { get; }

    [NotNull]
    string PopupActionGroupId { get; }
  }
}
