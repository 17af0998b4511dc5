// Stand-in for the platform's holder of data that others attach to an object (kept only here).
namespace JetBrains.Util
{
  public interface IUserDataHolder
  {
  }
}
