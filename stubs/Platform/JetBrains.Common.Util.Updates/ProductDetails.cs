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
  }
}
