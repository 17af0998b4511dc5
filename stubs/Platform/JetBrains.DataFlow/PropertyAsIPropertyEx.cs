// Stand-in for the platform's view of a property as a platform property: one is already.
namespace JetBrains.DataFlow
{
  public static class PropertyAsIPropertyEx
  {
    /// <summary>The property itself; the name is for reading only.</summary>
    public static IProperty<T> AsIProperty<T>(this IProperty<T> property, string name) => property;
  }
}
