// Stand-in for the platform's helper that makes ids of values in a property bag.

namespace JetBrains.DataFlow
{
  public static class PropertyId
  {
    public static PropertyId<T> Create<T>(string name) => new PropertyId<T>(name);
  }
}
