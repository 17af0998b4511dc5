/*
 * Defines owners of labels and of ports, and IEdge, which is both and adds bends, a style and two
 * end ports.
 */
using zaldaNia.Support.Annotations;
using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas.Model;
using zaldaNia.jalsaTro.UI.Drawing;
namespace zaldaNia.jalsaTro.UI.Model
{
	public interface ILabelOwner : IModelItem
	{
		[NotNull]
		IListEnumerable<ILabel> Labels
		{
			get;
		}
	}
	public interface IPortOwner : IModelItem
	{
		[NotNull]
		IListEnumerable<IPort> Ports
		{
			get;
		}
	}
	public interface IEdge : IPortOwner, ILabelOwner
	{
		[NotNull]
		IListEnumerable<IBend> Bends
		{
			get;
		}
		/// <summary>
		/// SourcePort and TargetPort carry no NotNull annotation, unlike Bends and Style, so
		/// callers should allow for null.
		/// </summary>
		IPort SourcePort
		{
			get;
		}
		IPort TargetPort
		{
			get;
		}
		[NotNull]
		IEdgeStyle Style
		{
			get;
		}
	}
}
