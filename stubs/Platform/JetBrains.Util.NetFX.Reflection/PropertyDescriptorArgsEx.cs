// Stand-in for the platform's arguments made from a property descriptor.
using System.ComponentModel;

namespace JetBrains.Util.NetFX.Reflection
{
  public static class PropertyDescriptorArgsEx
  {
    public static PropertyDescriptorArgs ToPropertyDescriptorArgs(this PropertyDescriptor descriptor) =>
      new PropertyDescriptorArgs(descriptor.Name, descriptor.DisplayName, descriptor.Description, descriptor.Category,
        descriptor.PropertyType.AssemblyQualifiedName, descriptor.IsReadOnly);
  }
}
