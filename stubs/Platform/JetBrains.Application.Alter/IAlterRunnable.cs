// Stand-in for the platform's alter that is run once committed: a commit, an action, or a batch of them.

namespace JetBrains.Application.Alter
{
  public interface IAlterRunnable
  {
    /// <summary>The visitor visits each commit and action of the runnable, in order.</summary>
    void Accept(IAlterRunnableVisitor visitor);
  }
}
