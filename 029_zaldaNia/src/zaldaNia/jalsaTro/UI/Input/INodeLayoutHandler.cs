using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas.Input;
using zaldaNia.Canvas.Model;
using zaldaNia.Support.Annotations;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.UI.Input
{
	/// <summary>
	/// A callback by which clients may control the layout of nodes within an input mode.
	/// </summary>
	public interface INodeLayoutHandler
	{
		/// <summary>
		/// Called when the layout of a node is changed by a user interaction.
		/// </summary>
		/// <param name="context">The snap controller.</param>
		/// <param name="args">Carries information about the event.</param>
		/// <param name="suggestedLayout">The new suggested state of the node.</param>
		/// <param name="node">The node which will be changed.</param>
		void HandleNodeLayout([NotNull] SnapController context, [NotNull] SnapSearchEventArgs args, RectD suggestedLayout, [NotNull] INode node);
	}
}
