// Stand-in for Windows' constants: the system parameters asked for (their values are Windows').
namespace JetBrains.Interop.WinApi
{
  public static class Constants
  {
    public enum SPI : uint
    {
      SPI_GETMENUDROPALIGNMENT = 0x001B
    }
  }
}
