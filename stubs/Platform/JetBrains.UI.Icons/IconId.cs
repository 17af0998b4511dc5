// Stand-in for the platform's identity of an icon: the stand-in names the icon; no image is drawn from it.
namespace JetBrains.UI.Icons
{
  public class IconId
  {
    public IconId(string name)
    {
      Name = name;
    }

    public string Name { get; }

    public override string ToString() => Name;
  }
}
