// Stand-in for the platform's typed key of user data.
namespace JetBrains.Util
{
  public class Key<T>
  {
    public Key(string name)
    {
      Name = name;
    }

    public string Name { get; }

    public override string ToString() => Name;
  }
}
