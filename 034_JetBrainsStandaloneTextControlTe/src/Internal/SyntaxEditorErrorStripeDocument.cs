/*
 * Builds the error stripe's markers for one text control's document from the highlighters of its
 * markup. Each marker sits at its highlighter's start offset divided by the document length, and
 * the list is sorted. The constructor computes the first list, then rebuilds it on each
 * DocumentChanged until the lifetime ends.
 */
using System.Collections.Generic;
using System.Linq;
using JetBrains.Application.changes;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Components.Theming;
using JetBrains.DataFlow;
using JetBrains.DocumentModel;
using JetBrains.Lifetimes;
using JetBrains.TextControl;
using JetBrains.TextControl.DocumentMarkup;
using JetBrains.TextControl.ErrorStripe;

namespace JetBrains.Standalone.TextControl.TextControl.Internal
{
  /// <summary>
  /// The error stripe's model of a text control over the editor: a mark where each highlighter of the document's markup
  /// begins (its place in the document from 0 to 1), made again after each change of the document. Written from its
  /// caller (the text control).
  /// </summary>
  public class SyntaxEditorErrorStripeDocument : IErrorStripeDocument
  {
    private readonly IShellLocks myLocks;
    private readonly IDocument myDocument;
    private readonly IDocumentMarkup myMarkup;

    public SyntaxEditorErrorStripeDocument(Lifetime lifetime, SyntaxEditorTextControl textControl, IShellLocks locks,
      IDocumentMarkupManager documentMarkupManager, ChangeManager changeManager, ITextControlSchemeManager textControlSchemeManager,
      IHighlighterCustomization highlighterCustomization)
    {
      myLocks = locks;
      myDocument = textControl.Document;
      myMarkup = documentMarkupManager.GetMarkupModel(myDocument);
      IndicatorState = new Property<ErrorStripeIndicatorState>(lifetime, "SyntaxEditorErrorStripeDocument.IndicatorState");
      // MakeMarkers reads myDocument and myMarkup, so both must be assigned before this line.
      DocumentMarkers = new Property<IList<ErrorStripeMarker>>(lifetime, "SyntaxEditorErrorStripeDocument.DocumentMarkers", MakeMarkers());
      DocumentChangedEventHandler onChanged = (_, __) => DocumentMarkers.Value = MakeMarkers();
      // Bracket subscribes now and unsubscribes when the lifetime terminates, so the document
      // stops calling into this object afterwards.
      lifetime.Bracket(() => myDocument.DocumentChanged += onChanged, () => myDocument.DocumentChanged -= onChanged);
    }

    public IProperty<ErrorStripeIndicatorState> IndicatorState { get; }

    public IProperty<IList<ErrorStripeMarker>> DocumentMarkers { get; }

    private IList<ErrorStripeMarker> MakeMarkers()
    {
      // The change handler calls this too, so document changes must be raised under read access.
      myLocks.AssertReadAccessAllowed();
      var length = myDocument.GetTextLength();
      // For a length of 200 with highlighters starting at 50 and 0, the positions are 0 and 0.25.
      // An empty document puts every marker at 0 instead of dividing by zero.
      return myMarkup.GetHighlightersEnumerable()
        .Select(highlighter => length == 0 ? 0 : (double) highlighter.Range.StartOffset / length)
        .OrderBy(position => position)
        .Select(position => new ErrorStripeMarker(position, default(EitherColor), default(EitherColor)))
        .ToList();
    }
  }
}
