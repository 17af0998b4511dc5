// Stand-in for WPF's place a window opens at (Mono has no WPF), for the tests' output only.
namespace System.Windows
{
  public enum WindowStartupLocation
  {
    Manual,
    CenterScreen,
    CenterOwner
  }
}
