// Stand-in for WPF's freezable (WindowsBase; test-only WPF under Mono, see the project): an object that can be frozen
// (then no value of it changes) and cloned with its values. The PresentationCore stand-ins' pens and brushes are plain
// objects that 029 freezes through these members, so the frozen ones are kept aside rather than in a field; such an
// object is frozen in place where a frozen copy is asked for, and is not cloned.
using System.Runtime.CompilerServices;

namespace System.Windows
{
  public abstract class Freezable : DependencyObject
  {
    private static readonly ConditionalWeakTable<object, object> ourFrozen = new ConditionalWeakTable<object, object>();

    private bool IsDependencyObject => typeof(Freezable).IsAssignableFrom(GetType());

    public bool IsFrozen => ourFrozen.TryGetValue(this, out _);

    public bool CanFreeze => IsFrozen || !IsDependencyObject || FreezeCore(true);

    public void Freeze()
    {
      if (!CanFreeze)
        throw new InvalidOperationException("This object can't be frozen.");
      if (IsDependencyObject)
        FreezeCore(false);
      if (!IsFrozen)
        ourFrozen.Add(this, null);
    }

    /// <summary>A copy that is not frozen, with this one's values.</summary>
    public Freezable Clone()
    {
      if (!IsDependencyObject)
        throw new NotSupportedException(GetType() + " is not cloned here.");
      Freezable clone = CreateInstanceCore();
      foreach (var value in LocalValues)
        clone.SetValue(value.Key, value.Value);
      return clone;
    }

    /// <summary>This one where it is frozen, else a frozen copy.</summary>
    public Freezable GetAsFrozen()
    {
      if (IsFrozen || !IsDependencyObject)
      {
        Freeze();
        return this;
      }
      Freezable clone = Clone();
      clone.Freeze();
      return clone;
    }

    protected abstract Freezable CreateInstanceCore();

    protected virtual bool FreezeCore(bool isChecking) => true;
  }
}
