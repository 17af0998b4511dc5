// Stand-in for the platform's view model of a text control hosted in a view: the document it shows (or its running
// document's id and frame) and its preferences, whether it has one view, and the text controls of its views.
using JetBrains.Application.UI.UIAutomation;
using JetBrains.DocumentModel;
using JetBrains.Lifetimes;

namespace JetBrains.TextControl
{
  public class TextControlAutomation : AAutomation
  {
    private TextControlAutomation(IDocument document, TextControlPreferences preferences)
    {
      Document = document;
      Preferences = preferences;
    }

    public IDocument Document { get; }

    public TextControlPreferences Preferences { get; }

    public static TextControlAutomation New(Lifetime lifetime, IDocument document, TextControlPreferences preferences) =>
      new TextControlAutomation(document, preferences);

    /// <summary>A view model of a text control of the running document in the frame: one view only, or one that may be
    /// split; of a text control that the user made (its id), or of a new one.</summary>
    public static TextControlAutomation New(Lifetime lifetime, RunningDocumentId documentId, JetBrains.Application.UI.WindowManagement.WindowFrame frame,
      TextControlPreferences preferences, bool isSingleView, RunningTextControlId? userCreatedTextControl = null) =>
      new TextControlAutomation(null, preferences)
      {
        DocumentId = documentId, Frame = frame, mySingleView = isSingleView, UserCreatedTextControl = userCreatedTextControl
      };

    private bool mySingleView = true;

    public RunningDocumentId DocumentId { get; private set; }

    public JetBrains.Application.UI.WindowManagement.WindowFrame Frame { get; private set; }

    /// <summary>The id of the text control that the user made, which the first view shows; null for a new one.</summary>
    public RunningTextControlId? UserCreatedTextControl { get; private set; }

    /// <summary>The text controls of the views that are connected, while they are.</summary>
    public System.Collections.Generic.ICollection<RunningTextControlId> ConnectedTextControls { get; } =
      new JetBrains.DataFlow.CollectionEvents<RunningTextControlId>("TextControlAutomation.ConnectedTextControls");

    /// <summary>Whether the text control has one view only (not split).</summary>
    public bool IsSingleView() => mySingleView;
  }
}
