// Stand-in for the platform's helpers of bound properties: a property bound to nothing, a property bound to the
// negation of another, and a platform property bound both ways to a protocol property.
using JetBrains.Collections.Viewable;
using JetBrains.Lifetimes;

namespace JetBrains.DataFlow
{
  public static class PropertyBinding
  {
    /// <summary>A property bound to nothing: it keeps its default value.</summary>
    public static IProperty<T> Null<T>() => new Property<T>(Lifetime.Eternal, "PropertyBinding.Null");

    /// <summary>A property that is the negation of the source, now and on each change while the lifetime lives; the name
    /// is for reading only.</summary>
    public static IProperty<bool> CreateNot(IProperty<bool> source, Lifetime lifetime, string name)
    {
      var result = new Property<bool>(lifetime, name ?? "Not " + source.Id, !source.Value);
      source.Change.Advise(lifetime, value => result.Value = !value);
      return result;
    }

    /// <summary>Each property takes the other's new values while the lifetime lives; the protocol property takes the
    /// platform property's value first.</summary>
    public static void CreateBidirectional<T>(Lifetime lifetime, IProperty<T> property, IViewableProperty<T> rdProperty)
    {
      rdProperty.Value = property.Value;
      property.Change.Advise(lifetime, value => rdProperty.Value = value);
      rdProperty.Change.Advise(lifetime, value => property.Value = value);
    }

    /// <summary>Each property takes the other's new values while the lifetime lives; the platform property takes the
    /// protocol property's value first.</summary>
    public static void CreateBidirectional<T>(Lifetime lifetime, IViewableProperty<T> rdProperty, IProperty<T> property)
    {
      property.Value = rdProperty.Value;
      property.Change.Advise(lifetime, value => rdProperty.Value = value);
      rdProperty.Change.Advise(lifetime, value => property.Value = value);
    }
  }
}
