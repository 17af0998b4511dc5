/*
 * Records one value change for undo: undoing passes the stored old value to the setter, and
 * redoing passes the new value.
 */
using zaldaNia.Support;

namespace zaldaNia.jalsaTro.UI.Model
{
  /// <summary>Undoes and redoes a value change through the setter that made it.</summary>
  internal sealed class ValueUndoUnit<T> : UndoUnitBase
  {
    internal delegate void Setter(T value);

    private readonly Setter setter;
    private readonly T oldValue;
    private readonly T newValue;

    /// <summary>
    /// Both values are captured here, and the unit never reads the live value again.
    /// </summary>
    internal ValueUndoUnit(string name, Setter setter, T oldValue, T newValue) : base(name)
    {
      this.setter = setter;
      this.oldValue = oldValue;
      this.newValue = newValue;
    }

    protected override void UndoCore() { setter(oldValue); }

    protected override void RedoCore() { setter(newValue); }
  }
}
