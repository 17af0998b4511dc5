/*
 * Defines a canvas object that holds other canvas objects as an enumerable list, with nullable
 * first and last members and a nullable behavior that enters and exits the group with a context.
 */
using zaldaNia.Canvas.Model;
using zaldaNia.Support.Annotations;

namespace zaldaNia.Canvas
{
	public interface ICanvasObjectGroup : ICanvasObject, IListEnumerable<ICanvasObject>
	{
        [CanBeNull]
		IGroupBehavior GroupAction { get; }

        [CanBeNull]
        ICanvasObject First { get; }

        [CanBeNull]
        ICanvasObject Last { get; }
	}

	public interface IGroupBehavior
	{
        void Enter(ICanvasObjectGroup group, ICanvasContext canvasContext);
		void Exit(ICanvasObjectGroup group, ICanvasContext canvasContext);
	}
}
