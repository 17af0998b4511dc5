// Stand-in for the platform's enum pattern: named instances of a class, each found again by its name.
using System.Collections.Generic;

namespace JetBrains.Util
{
  public abstract class ConvertableEnumPattern<T> where T : ConvertableEnumPattern<T>
  {
    private static readonly Dictionary<string, T> ourInstances = new Dictionary<string, T>();

    private readonly string myName;

    protected ConvertableEnumPattern(string name)
    {
      myName = name;
      lock (ourInstances)
        ourInstances[name] = (T) this;
    }

    /// <summary>The instance of the name, or null.</summary>
    public static ConvertableEnumPattern<T> FromString(string name)
    {
      lock (ourInstances)
        return name != null && ourInstances.TryGetValue(name, out var instance) ? instance : null;
    }

    public override string ToString() => myName;
  }
}
