// Stand-in for the platform's declaration of Windows' DPI hosting behaviour of a thread (user32's DPI_HOSTING_BEHAVIOR).
namespace JetBrains.Interop.WinApi.Declarations.Constants
{
  public enum DPI_HOSTING_BEHAVIOR
  {
    DPI_HOSTING_BEHAVIOR_INVALID = -1,
    DPI_HOSTING_BEHAVIOR_DEFAULT = 0,
    DPI_HOSTING_BEHAVIOR_MIXED = 1
  }
}
