// Stand-in for the platform's visitor of what an alter runs: its commits and its actions.
namespace JetBrains.Application.Alter
{
  public interface IAlterRunnableVisitor
  {
    void Visit(AlterCommit commit);

    void Visit(AlterAction action);
  }
}
