// Stand-in for the protocol framework's printing of a model's values, members that may be null included, as the
// model files call it by its class.
using JetBrains.Platform.RdFramework.Util;

namespace JetBrains.Platform.RdFramework.Base
{
  public static class PrintableEx
  {
    public static void PrintEx(object value, PrettyPrinter printer) => RdFrameworkEx.PrintEx(value, printer);
  }
}
