// Stand-in for the platform's property interface: a value whose changes can be followed.
namespace JetBrains.DataFlow
{
  public interface IProperty<T>
  {
    T Value { get; set; }

    /// <summary>The name the property was made with.</summary>
    string Id { get; }

    /// <summary>Fires the new value each time it differs from the old one.</summary>
    Signal<T> Change { get; }
  }
}
