// Stand-in for the unit test framework's host that runs tests (plainly, with coverage, under the debugger, ...).
namespace JetBrains.MelbeTra.UnitTestFramework
{
  public interface IHostProvider
  {
    string ID { get; }

    HostProviderAvailability GetAvailability();
  }
}
