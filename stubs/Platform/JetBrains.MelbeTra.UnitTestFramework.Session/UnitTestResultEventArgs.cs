// Stand-in for the unit test framework's news of a test's new result in a session.
namespace JetBrains.MelbeTra.UnitTestFramework.Session
{
  public sealed class UnitTestResultEventArgs
  {
    public UnitTestResultEventArgs(IUnitTestElement element, IUnitTestSession session, UnitTestResult result)
    {
      Element = element;
      Session = session;
      Result = result;
    }

    public IUnitTestElement Element { get; }
    public IUnitTestSession Session { get; }
    public UnitTestResult Result { get; }
  }
}
