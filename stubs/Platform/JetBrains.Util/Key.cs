// Stand-in for the platform's typed key of user data.
namespace JetBrains.Util
{
  public class Key<T> : Key
  {
    public Key(string name) : base(name)
    {
    }
  }
}
