/*
 * Adds an enabled switch, an optional preferred cursor, and a controller that can only be set,
 * never read.
 */
namespace zaldaNia.Canvas.Input
{
    using System.Windows.Input;
    using zaldaNia.Support.Annotations;

    public interface IInputModeComponent : IInputMode
    {
        bool Enabled { get; set; }

        [CanBeNull]
        Cursor PreferredCursor { get; }

        InputModeController Controller { set; }
    }
}
