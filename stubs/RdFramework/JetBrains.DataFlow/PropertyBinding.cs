// Stand-in for the platform's helpers of bound properties: a property bound to nothing, a property bound to the
// negation of another or to whether another is null, and a platform property bound both ways to a protocol property.
using JetBrains.Collections.Viewable;
using JetBrains.Lifetimes;

namespace JetBrains.DataFlow
{
  public static class PropertyBinding
  {
    /// <summary>A property bound to nothing: it keeps its default value.</summary>
    public static IProperty<T> Null<T>() => new Property<T>(Lifetime.Eternal, "PropertyBinding.Null");

    /// <summary>A property bound to nothing that is true.</summary>
    public static IProperty<bool> True => new Property<bool>(Lifetime.Eternal, "PropertyBinding.True", true);

    /// <summary>A property that is true while the source's value is null, now and on each change while the lifetime lives.</summary>
    public static IProperty<bool> CreateIsNull<T>(IProperty<T> source, Lifetime lifetime) where T : class
    {
      var result = new Property<bool>(lifetime, "IsNull " + source.Id, source.Value == null);
      source.Change.Advise(lifetime, value => result.Value = value == null);
      return result;
    }

    /// <summary>A property that is the negation of the source, now and on each change while the lifetime lives; the name
    /// is for reading only.</summary>
    public static IProperty<bool> CreateNot(IProperty<bool> source, Lifetime lifetime, string name)
    {
      var result = new Property<bool>(lifetime, name ?? "Not " + source.Id, !source.Value);
      source.Change.Advise(lifetime, value => result.Value = !value);
      return result;
    }

    /// <summary>Binds the two properties both ways, through the conversions: the second takes the first's value now, and each
    /// takes the other's changes while the lifetime lives.</summary>
    public static void CreateBidirectional<T1, T2>(Lifetime lifetime, IProperty<T1> first, IProperty<T2> second,
      System.Func<T1, T2> convert, System.Func<T2, T1> convertBack)
    {
      var updating = false;
      void Update(System.Action action)
      {
        if (updating)
          return;
        updating = true;
        try
        {
          action();
        }
        finally
        {
          updating = false;
        }
      }
      second.Value = convert(first.Value);
      first.Change.Advise(lifetime, value => Update(() => second.Value = convert(value)));
      second.Change.Advise(lifetime, value => Update(() => first.Value = convertBack(value)));
    }

    /// <summary>The target takes the function of the two sources' values, now and on each change of either, while the
    /// lifetime lives.</summary>
    public static void Create2<T1, T2, TResult>(Lifetime lifetime, IProperty<T1> source1, IProperty<T2> source2,
      IProperty<TResult> target, System.Func<T1, T2, TResult> function)
    {
      void Update() => target.Value = function(source1.Value, source2.Value);
      source1.Change.Advise(lifetime, _ => Update());
      source2.Change.Advise(lifetime, _ => Update());
      Update();
    }

    /// <summary>As Create2, of three sources.</summary>
    public static void Create3<T1, T2, T3, TResult>(Lifetime lifetime, IProperty<T1> source1, IProperty<T2> source2,
      IProperty<T3> source3, IProperty<TResult> target, System.Func<T1, T2, T3, TResult> function)
    {
      void Update() => target.Value = function(source1.Value, source2.Value, source3.Value);
      source1.Change.Advise(lifetime, _ => Update());
      source2.Change.Advise(lifetime, _ => Update());
      source3.Change.Advise(lifetime, _ => Update());
      Update();
    }

    /// <summary>A property that is true while both sources are, while the lifetime lives.</summary>
    public static IProperty<bool> CreateAnd(Lifetime lifetime, IProperty<bool> source1, IProperty<bool> source2)
    {
      var result = new Property<bool>(lifetime, source1.Id + " and " + source2.Id);
      Create2(lifetime, source1, source2, result, (value1, value2) => value1 && value2);
      return result;
    }

    /// <summary>The target is true while both sources are, now and on each change while the lifetime lives.</summary>
    public static void CreateAndMultibinding(Lifetime lifetime, IProperty<bool> source1, IProperty<bool> source2, IProperty<bool> target) =>
      Create2(lifetime, source1, source2, target, (value1, value2) => value1 && value2);

    /// <summary>A property that is true while either source is, while the lifetime lives.</summary>
    public static IProperty<bool> CreateOr(Lifetime lifetime, IProperty<bool> source1, IProperty<bool> source2)
    {
      var result = new Property<bool>(lifetime, source1.Id + " or " + source2.Id);
      Create2(lifetime, source1, source2, result, (value1, value2) => value1 || value2);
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
