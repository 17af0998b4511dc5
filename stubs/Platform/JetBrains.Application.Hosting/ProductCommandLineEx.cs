// Stand-in for the platform's helpers of the product's command line.
namespace JetBrains.Application.Hosting
{
  public static class ProductCommandLineEx
  {
    /// <summary>Whether the key is given, in any case.</summary>
    public static bool IsKeyDefined(this IProductCommandLine commandLine, string key) => commandLine.IsKeyDefined(key, false);
  }
}
