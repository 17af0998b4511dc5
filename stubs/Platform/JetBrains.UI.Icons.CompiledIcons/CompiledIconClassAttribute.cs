// Stand-in for the platform's mark of a generated icon class: the icon pack's resource, the icon's index and name.
using System;

namespace JetBrains.UI.Icons.CompiledIcons
{
  [AttributeUsage(AttributeTargets.Class)]
  public sealed class CompiledIconClassAttribute : Attribute
  {
    public CompiledIconClassAttribute(string resource, uint index, string name)
    {
      Resource = resource;
      Index = index;
      Name = name;
    }

    public string Resource { get; }
    public uint Index { get; }
    public string Name { get; }
  }
}
