// Stand-in for the platform's property that is the negation of another, now and on each change while a lifetime lasts.
using JetBrains.Lifetimes;

namespace JetBrains.DataFlow
{
  public static class PropertyInvertEx
  {
    public static IProperty<bool> Invert(this IProperty<bool> source, Lifetime lifetime)
    {
      var result = new Property<bool>(lifetime, "Not " + source.Id, !source.Value);
      source.Change.Advise(lifetime, value => result.Value = !value);
      return result;
    }
  }
}
