// Stand-in for the platform's action that can be undone and redone later, from another process's undo stack.
namespace JetBrains.DocumentModel.CommandProcessing
{
  public interface IAsyncUndoRedo
  {
    void Undo();

    void Redo();
  }
}
