// Stand-in for the platform's property interface: a value whose changes can be followed.
namespace JetBrains.DataFlow
{
  public interface IProperty<T>
  {
    T Value { get; set; }

    /// <summary>Fires the new value each time it differs from the old one.</summary>
    Signal<T> Change { get; }
  }
}
