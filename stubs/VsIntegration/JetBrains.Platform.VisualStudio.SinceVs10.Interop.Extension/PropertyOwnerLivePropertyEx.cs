// Stand-in for the IDE integration's properties kept on an object of Visual Studio's editor (a view, a buffer): one
// property a type, made when first asked for.
using JetBrains.DataFlow;
using Microsoft.VisualStudio.Utilities;

namespace JetBrains.Platform.VisualStudio.SinceVs10.Interop.Extension
{
  public static class PropertyOwnerLivePropertyEx
  {
    public static IProperty<T> GetOrCreateLiveProperty<T>(this IPropertyOwner owner) =>
      owner.Properties.GetOrCreateSingletonProperty(typeof(IProperty<T>), () => new Property<T>("LiveProperty." + typeof(T).Name));
  }
}
