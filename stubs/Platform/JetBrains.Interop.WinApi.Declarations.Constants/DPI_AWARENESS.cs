// Stand-in for the platform's declaration of Windows' DPI awareness of a thread (user32's DPI_AWARENESS).
namespace JetBrains.Interop.WinApi.Declarations.Constants
{
  public enum DPI_AWARENESS
  {
    DPI_AWARENESS_INVALID = -1,
    DPI_AWARENESS_UNAWARE = 0,
    DPI_AWARENESS_SYSTEM_AWARE = 1,
    DPI_AWARENESS_PER_MONITOR_AWARE = 2
  }
}
