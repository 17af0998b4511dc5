// Stand-in for the protocol framework's printable value: writes itself to a pretty printer.
using JetBrains.Platform.RdFramework.Util;

namespace JetBrains.Platform.RdFramework.Base
{
  public interface IPrintable
  {
    void Print(PrettyPrinter printer);
  }
}
