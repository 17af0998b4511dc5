using System.Diagnostics.CodeAnalysis;
using zaldaNia.Support.Annotations;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.jalsaTro.UI.Drawing;

namespace zaldaNia.jalsaTro.UI.Model
{
	/// <summary>
	/// This interface defines the methods for editing nodes.
	/// </summary>
	public interface IGroupNodeManager
	{
		/// <summary>
		/// Whether group node bounds are adjusted automatically; settable at runtime.
		/// </summary>
		bool AutoAdjustGroupNodeBounds { get; set; }

		/// <summary>
		/// Returns the current hierarchy.
		/// </summary>
		[NotNull]
		IHierarchy<INode> Hierarchy { get; }

		/// <summary>
		/// Return the graph.
		/// </summary>
		[NotNull]
		IGraph Graph { get; }

		/// <summary>
		/// Returns the default style and layout for new group nodes.
		/// </summary>
		[NotNull]
		INodeTemplate GroupNodeDefaults { get; set; }

		/// <summary>
		/// Sets the parent folder of <code>node</code> to <code>parent</code>.
		/// </summary>
		/// <remarks>
		/// This sets a new parent folder (group node) for the given node.
		/// </remarks>
		void SetParent([NotNull] INode node, INode parent);

		/// <summary>
		/// Adds a group node instance with the given bounds and
		/// style.
		/// </summary>
		/// <param name="parent">The parent of the new folder instance. May be <code>null</code>.</param>
		/// <param name="bounds">The bounds of the group node instance to be created.</param>
		/// <param name="style">The node style of the group node instance to be created.</param>
		/// <param name="tag">The tag of the folder instance. May be <code>null</code>.</param>
		/// <returns> the created group node instance.</returns>
		[NotNull]
		INode CreateGroupNode(INode parent, RectD bounds, [NotNull] INodeStyle style, [CanBeNull] object tag);

		/// <summary>
		/// Unlike CreateGroupNode, the parent must not be null here, and the tag carries no
		/// nullability annotation.
		/// </summary>
		[NotNull]
		INode CreateGroupNodeWithBounds([NotNull] INode parent, RectD bounds, [NotNull] INodeStyle style, object tag);
	}
}
