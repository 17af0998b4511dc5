// Stand-in for the platform's options of a folder listing; the callers pass the default (the folder's own children).
namespace JetBrains.Util
{
  public enum PathSearchFlags
  {
  }
}
