// Stand-in for the platform's processor of the commands that edit documents: the parts hand it on, and the IDE's undo
// of an action that edited documents is executed through it.
using JetBrains.Application.CommandProcessing;
using JetBrains.Application.Threading;
using JetBrains.Lifetimes;

namespace JetBrains.DocumentModel.CommandProcessing
{
  public class DocumentCommandProcessor
  {
    public DocumentCommandProcessor()
    {
    }

    /// <summary>The lifetime, the command processor and the threading are for reading only.</summary>
    public DocumentCommandProcessor(Lifetime lifetime, ICommandProcessor commandProcessor, IThreading threading)
    {
    }

    /// <summary>The IDE executed the undoable action of the record; a derived processor follows it.</summary>
    public virtual void ExecuteFrontendUndoableAction(IUndoableActionRecord actionRecord)
    {
    }
  }
}
