// Stand-in for the platform's id of a compiled icon: the icon pack's resource, the icon's index and name.
namespace JetBrains.UI.Icons.CompiledIcons
{
  public class CompiledIconId : IconId
  {
    public CompiledIconId(string resource, uint index, string name) : base(name)
    {
      Resource = resource;
      Index = index;
    }

    public string Resource { get; }
    public uint Index { get; }
  }
}
