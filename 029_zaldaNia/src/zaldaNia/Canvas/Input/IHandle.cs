/*
 * Defines a drag handler that has a handle type and a non-null cursor.
 */
using zaldaNia.Support.Annotations;

namespace zaldaNia.Canvas.Input
{
	public interface IHandle : IDragHandler
	{
		HandleType Type { get; }

        [NotNull]
        System.Windows.Input.Cursor Cursor { get; }
	}
}
