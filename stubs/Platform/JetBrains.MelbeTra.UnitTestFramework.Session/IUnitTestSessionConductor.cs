// Stand-in for the unit test framework's conductor of the sessions' windows: the session shown, and opening one.
using JetBrains.DataFlow;
namespace JetBrains.MelbeTra.UnitTestFramework.Session
{
  public interface IUnitTestSessionConductor
  {
    IProperty<IUnitTestSessionTreeViewModelBase> ActiveSession { get; }

    IUnitTestSessionTreeViewModelBase OpenSession(IUnitTestSession session);
  }
}
