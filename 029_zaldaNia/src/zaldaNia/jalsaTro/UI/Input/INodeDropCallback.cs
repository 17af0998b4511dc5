using zaldaNia.Support.Annotations;

namespace zaldaNia.jalsaTro.UI.Input
{
	/// <summary>
	/// Implementations of this interface are notified when a new node is dropped.
	/// </summary>
	public interface INodeDropCallback
	{
		/// <summary>
		/// Called before the definitive bounds for the new node are determined.
		/// </summary>
		void OnNodeDrop([NotNull] IDropContext context, [NotNull] Canvas.Input.InputModeEventArgs args, Canvas.Geometry.Structs.RectD suggestedLayout, [NotNull] UI.Model.INode node);
	}
}
