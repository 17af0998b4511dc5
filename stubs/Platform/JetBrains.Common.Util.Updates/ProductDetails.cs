// Stand-in for the platform's product names that the update service knows.
namespace JetBrains.Common.Util.Updates
{
  public sealed class ProductDetails
  {
    private ProductDetails(string name)
    {
      Name = name;
    }

    public string Name { get; }

    public static readonly ProductDetails DotTraceConsoleProfiler = new ProductDetails("dotTrace Console Profiler");

    /// <summary>The memory unit-testing product of the version, used in the mode.</summary>
    public static ProductDetails CreateDotMemoryUnit(string usageMode, System.Version version) => new ProductDetails($"dotMemory Unit {version} ({usageMode})");
  }
}
