// Stand-in for the platform's flag that is true while two flags both are.
using JetBrains.Lifetimes;

namespace JetBrains.DataFlow
{
  public static class PropertyAndEx
  {
    /// <summary>True while both are, now and on each change of either while the lifetime lives.</summary>
    public static IProperty<bool> And(this IProperty<bool> first, Lifetime lifetime, IProperty<bool> second)
    {
      var result = new Property<bool>(lifetime, first.Id + " and " + second.Id, first.Value && second.Value);
      first.Change.Advise(lifetime, value => result.Value = value && second.Value);
      second.Change.Advise(lifetime, value => result.Value = first.Value && value);
      return result;
    }
  }
}
