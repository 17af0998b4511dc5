// Stand-in for the platform's mark of where a logged exception came from.
namespace JetBrains.Util
{
  public enum ExceptionOrigin
  {
    OuterWorld
  }
}
