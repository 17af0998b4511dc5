// Stand-in for the platform's transaction action that removes a project's NuGet package: a derived action does the
// removal when it commits.
using JetBrains.Application.Threading;

namespace JetBrains.DocumentManagers.Transactions.Actions
{
  public abstract class RemovePackageAction
  {
    protected RemovePackageAction(IShellLocks locks)
    {
      Locks = locks;
    }

    protected IShellLocks Locks { get; }

    public virtual void Prepare()
    {
    }

    public virtual void Execute()
    {
    }

    public abstract void Commit();
  }
}
