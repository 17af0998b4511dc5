// Stand-in for the platform's two-part version number (major and minor); the parts only name it.
namespace JetBrains.Util
{
  public sealed class Version2
  {
  }
}
