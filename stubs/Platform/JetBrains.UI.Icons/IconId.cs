// Stand-in for the platform's identity of an icon: the stand-in names the icon; no image is drawn from it.
namespace JetBrains.UI.Icons
{
  public class IconId
  {
    public IconId(string name)
    {
      Name = name;
    }

    /// <summary>An icon that a derived class names by its own <see cref="ToString"/>.</summary>
    protected IconId()
    {
    }

    public string Name { get; }

    /// <summary>The order of icons by name.</summary>
    public virtual int CompareTo(IconId other) => string.CompareOrdinal(ToString(), other?.ToString());

    public override string ToString() => Name;
  }
}
