// Stand-in for the platform's reading of a property's value.
namespace JetBrains.DataFlow
{
  public static class PropertyGetValueEx
  {
    public static T GetValue<T>(this IProperty<T> property) => property.Value;
  }
}
