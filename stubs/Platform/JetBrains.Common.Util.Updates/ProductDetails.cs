// Stand-in for the platform's product names (and modes) that the update service knows.
namespace JetBrains.Common.Util.Updates
{
  public sealed class ProductDetails
  {
    private ProductDetails(string name, string mode = null)
    {
      Name = name;
      Mode = mode;
    }

    public string Name { get; }

    /// <summary>The mode of the product that the update checks name; null for a product of one mode.</summary>
    public string Mode { get; }

    /// <summary>The coverage tool inside Visual Studio.</summary>
    public static readonly ProductDetails DotCoverVisualStudio = new ProductDetails("Coverage in Visual Studio", "VisualStudio");

    /// <summary>The coverage tool's standalone runner.</summary>
    public static readonly ProductDetails DotCoverStandalone = new ProductDetails("Coverage Standalone Runner", "Standalone");

    public static readonly ProductDetails DotTraceConsoleProfiler = new ProductDetails("dotTrace Console Profiler");

    /// <summary>The memory unit-testing product of the version, used in the mode.</summary>
    public static ProductDetails CreateDotMemoryUnit(string usageMode, System.Version version) => new ProductDetails($"dotMemory Unit {version} ({usageMode})");
  }
}
