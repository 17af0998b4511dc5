// Stand-in for the platform's binding of a platform property to a protocol property.
using JetBrains.Collections.Viewable;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;

namespace JetBrains.Platform.RdFramework.Util
{
  public static class PropertyBinding
  {
    /// <summary>Each property takes the other's new values while the lifetime lives; the protocol property takes the
    /// platform property's value first.</summary>
    public static void CreateBidirectional<T>(Lifetime lifetime, IProperty<T> property, IViewableProperty<T> rdProperty)
    {
      rdProperty.Value = property.Value;
      property.Change.Advise(lifetime, value => rdProperty.Value = value);
      rdProperty.Change.Advise(lifetime, value => property.Value = value);
    }
  }
}
