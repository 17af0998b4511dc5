using JetBrains.Util.Dotnet.TargetFrameworkIds;

namespace JetBrains.TestFramework
{
  /// <summary>An attribute of a test that tells the target framework its test data needs.</summary>
  public interface ITestTargetFrameworkIdProvider
  {
    TargetFrameworkId GetTargetFrameworkId();

    /// <summary>Whether the attribute on a base class holds for the classes derived from it.</summary>
    bool Inherits { get; }
  }
}
