// Stand-in for the unit test framework's description of a host that runs tests (plainly, with coverage, ...).
namespace JetBrains.MelbeTra.UnitTestFramework
{
  public interface IHostProviderDescriptor
  {
    string Id { get; }

    /// <summary>How an action's text is shown for the host, e.g. "{0} with Coverage".</summary>
    string Format { get; }

    IHostProvider Provider { get; }
  }
}
