// Stand-in for the IDE integration's reading of a value kept on an object of Visual Studio's editor under its type.
using Microsoft.VisualStudio.Utilities;

namespace JetBrains.Platform.VisualStudio.SinceVs10.Interop.Extension
{
  public static class PropertyOwnerByTypeEx
  {
    /// <summary>The value kept under its type; null when there is none.</summary>
    public static T TryGetPropertyByType<T>(this IPropertyOwner owner) where T : class =>
      owner.Properties.TryGetProperty(typeof(T), out T value) ? value : null;
  }
}
