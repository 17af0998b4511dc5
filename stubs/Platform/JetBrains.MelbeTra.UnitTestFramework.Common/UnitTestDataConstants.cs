// Stand-in for the unit test framework's keys in a data context: the view of the session that the action is run in.
using JetBrains.Application.DataContext;
using JetBrains.MelbeTra.UnitTestFramework.Session;

namespace JetBrains.MelbeTra.UnitTestFramework.Common
{
  public static class UnitTestDataConstants
  {
    public static readonly DataConstant<IUnitTestSessionTreeViewModelBase> UNIT_TEST_SESSION_TREE =
      new DataConstant<IUnitTestSessionTreeViewModelBase>("UNIT_TEST_SESSION_TREE");
  }
}
