// Stand-in for the IDE's component that tells the editors when the project model makes a file writable (the IDE's,
// not rebuilt): the files for which ShouldSkip answers true are passed over; nothing makes files writable here.
using JetBrains.Application.Threading;
using JetBrains.DocumentModel;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Model2.Transaction;

namespace JetBrains.IDE
{
  public class EnsureWritableToEditorSync
  {
    public EnsureWritableToEditorSync(Lifetime lifetime, IEnsureWritableHandler handler, DocumentSettings documentSettings,
      IEditorManager editorManager, IShellLocks locks, ISolution solution)
    {
    }

    protected virtual bool ShouldSkip(IProjectFile file) => false;
  }
}
