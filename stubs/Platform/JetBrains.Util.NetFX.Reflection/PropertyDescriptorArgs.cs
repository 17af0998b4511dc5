// Stand-in for the platform's arguments of a property descriptor shown in a property grid.

namespace JetBrains.Util.NetFX.Reflection
{
  public class PropertyDescriptorArgs
  {
  }
}
