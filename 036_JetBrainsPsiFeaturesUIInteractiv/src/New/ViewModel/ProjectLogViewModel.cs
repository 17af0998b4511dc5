using JetBrains.Application.Threading;
using JetBrains.Application.UI.UIAutomation;
using JetBrains.DocumentManagers;
using JetBrains.DocumentModel;
using JetBrains.Lifetimes;
using JetBrains.MelbeTra.Features.SolBuilderDuo.Services;
using JetBrains.TextControl;
using JetBrains.TextControl.DocumentMarkup;
using JetBrains.Util;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.New.ViewModel
{
  /// <summary>
  /// The build log of the project selected in the build results: a document of its messages, one a line, each message of
  /// success, warning or error highlighted; a null message empties the log before the next project's messages.
  /// </summary>
  public class ProjectLogViewModel : AAutomation
  {
    private readonly IShellLocks myLocks;
    private readonly IDocumentMarkup myMarkup;

    public ProjectLogViewModel(Lifetime lifetime, IShellLocks locks, ITextControlManager textControlManager,
      IIdeInMemoryDocumentFactory ideInMemoryDocumentFactory, IDocumentMarkupManager documentMarkupManager,
      IRunningDocuments runningDocuments)
    {
      myLocks = locks;
      TextControlManager = textControlManager;
      Document = ideInMemoryDocumentFactory.CreateSimpleDocumentFromText(string.Empty, "Project build log");
      myMarkup = documentMarkupManager.GetMarkupModel(Document);
    }

    public IDocument Document { get; }

    /// <summary>Makes the text control that shows the log.</summary>
    public ITextControlManager TextControlManager { get; }

    public void AddMessage(ProjectBuildLogMessage message)
    {
      if (message == null)
      {
        myMarkup.RemoveAllHighlighters();
        Document.SetText(string.Empty);
        return;
      }

      var start = Document.GetTextLength();
      Document.ReplaceText(new TextRange(start), message.Text + "\n");
      var attributeId = GetAttributeId(message.Kind);
      if (attributeId != null)
        myMarkup.AddHighlighter(attributeId, new DocumentRange(Document, new TextRange(start, start + message.Text.Length)));
    }

    private static string GetAttributeId(ProjectBuildLogMessageKind kind)
    {
      switch (kind)
      {
        case ProjectBuildLogMessageKind.Succeeded:
          return Highlightings.SuccededId;
        case ProjectBuildLogMessageKind.Warning:
          return Highlightings.WarningId;
        case ProjectBuildLogMessageKind.Error:
          return Highlightings.ErrorId;
        default:
          return null;
      }
    }
  }
}
