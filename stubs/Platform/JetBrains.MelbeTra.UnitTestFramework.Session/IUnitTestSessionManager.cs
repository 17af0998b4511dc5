// Stand-in for the unit test framework's manager of the sessions' windows.
namespace JetBrains.MelbeTra.UnitTestFramework.Session
{
  public interface IUnitTestSessionManager
  {
    /// <summary>Shows the session's window, with the element selected when one is given.</summary>
    void OpenSession(IUnitTestSession session, bool activate, IUnitTestElement focusElement);
  }
}
