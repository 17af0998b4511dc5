// Stand-in for the language engine's data of a context action (an engine, not rebuilt): the solution, the text control
// and the caret's place in its document, where the action is offered.
using JetBrains.DocumentModel;
using JetBrains.ProjectModel;
using JetBrains.TextControl;

namespace JetBrains.MelbeTra.Feature.Services.ContextActions
{
  public interface IContextActionDataProvider
  {
    ISolution Solution { get; }

    ITextControl TextControl { get; }

    DocumentOffset DocumentCaret { get; }
  }
}
