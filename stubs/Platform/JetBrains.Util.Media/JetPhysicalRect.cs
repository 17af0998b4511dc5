// Stand-in for the platform's rectangle in physical pixels of the screen.

namespace JetBrains.Util.Media
{
  public class JetPhysicalRect
  {
  }
}
