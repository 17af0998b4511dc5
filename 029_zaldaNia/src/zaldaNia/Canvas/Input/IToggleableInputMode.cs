/*
 * An input mode that can be switched on or off and offers an optional cursor.
 */
using System.Windows.Input;
using zaldaNia.Support.Annotations;

namespace zaldaNia.Canvas.Input
{
  public interface IToggleableInputMode : IInputMode
  {
      bool Enabled { get; set; }
      [CanBeNull]
      Cursor PreferredCursor { get; }
      MutexController Controller { set; }
  }
}
