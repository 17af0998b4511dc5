// Stand-in for the coverage tool's solution component that keeps the notifications of each unit test session.
using JetBrains.MelbeTra.UnitTestFramework;

namespace JetBrains.dotCover.Ide.Core.UnitTesting.Model.Interface
{
  public interface IUnitTestSessionNotificationSinksRegistry
  {
    INotificationsSink GetOrCreateNotificationsSink(IUnitTestSession session);
  }
}
