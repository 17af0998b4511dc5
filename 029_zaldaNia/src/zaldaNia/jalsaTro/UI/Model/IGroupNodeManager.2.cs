/*
 * Declares a manager of group nodes with a node hierarchy, a bounds-adjustment flag, defaults for
 * new group nodes, and methods to reparent or create them.
 */
using zaldaNia.Canvas.Drawing;
using zaldaNia.Support.Annotations;
using zaldaNia.Canvas.Model;
using zaldaNia.Canvas.Geometry;
using zaldaNia.jalsaTro.UI.Drawing;
using zaldaNia.Canvas.Geometry.Structs;
namespace zaldaNia.jalsaTro.UI.Model
{
	public interface IGroupNodeManager
	{
		bool AutoAdjustGroupNodeBounds
		{
			get;
			set;
		}
		[NotNull]
		IHierarchy<INode> Hierarchy
		{
			get;
		}
		[NotNull]
		IGraph Graph
		{
			get;
		}
		[NotNull]
		INodeDefaults GroupNodeDefaults
		{
			get;
			set;
		}
		void SetParent([NotNull] INode node, INode parent);
		/// <summary>
		/// CreateGroupNode leaves parent unannotated and allows a null tag, while AddGroupNode
		/// requires a non-null parent; both return a non-null node.
		/// </summary>
		[NotNull]
		INode CreateGroupNode(INode parent, RectD bounds, [NotNull] INodeStyle style, [CanBeNull] object tag);
		[NotNull]
		INode AddGroupNode([NotNull] INode parent, RectD bounds, [NotNull] INodeStyle style, object tag);
	}
}
