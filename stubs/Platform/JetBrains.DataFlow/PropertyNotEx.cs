// Stand-in for the platform's negation of a boolean property: a property that is its negation, now and on each change,
// while the lifetime lives.
using JetBrains.Lifetimes;

namespace JetBrains.DataFlow
{
  public static class PropertyNotEx
  {
    /// <summary>The negation for as long as the program runs.</summary>
    public static IProperty<bool> Not(this IProperty<bool> source) => source.CreateNot(Lifetime.Eternal);

    public static IProperty<bool> CreateNot(this IProperty<bool> source, Lifetime lifetime)
    {
      var result = new Property<bool>(lifetime, "Not " + source.Id, !source.Value);
      source.Change.Advise(lifetime, value => result.Value = !value);
      return result;
    }
  }
}
