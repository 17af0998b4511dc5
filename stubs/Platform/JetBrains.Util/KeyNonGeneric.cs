// Stand-in for the platform's key of user data whatever its value's type; each typed key is one.
namespace JetBrains.Util
{
  public class Key
  {
    public Key(string name)
    {
      Name = name;
    }

    public string Name { get; }

    public override string ToString() => Name;
  }
}
