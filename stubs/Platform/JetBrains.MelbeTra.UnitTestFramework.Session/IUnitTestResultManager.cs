// Stand-in for the unit test framework's results of the tests of the sessions.
using JetBrains.DataFlow;
namespace JetBrains.MelbeTra.UnitTestFramework.Session
{
  public interface IUnitTestResultManager
  {
    UnitTestResult GetResult(IUnitTestElement element, IUnitTestSession session);

    UnitTestResultData GetResultData(IUnitTestElement element, IUnitTestSession session);

    ISignal<UnitTestResultEventArgs> UnitTestResultUpdated { get; }
  }
}
