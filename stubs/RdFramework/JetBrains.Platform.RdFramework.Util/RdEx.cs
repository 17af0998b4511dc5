// Stand-in for the protocol framework's helpers on model values: their text, to a depth.
namespace JetBrains.Platform.RdFramework.Util
{
  public static class RdEx
  {
    public static string PrintToString(this object value, int maxDepth = 10)
    {
      var printer = new PrettyPrinter {MaxDepth = maxDepth};
      printer.PrintValue(value);
      return printer.ToString();
    }
  }
}
