// Stand-in for the platform's Windows boolean of a flag: 1 for true, 0 for false.
namespace JetBrains.Util
{
  public static class BoolToIntEx
  {
    public static int ToInt(this bool value) => value ? 1 : 0;
  }
}
