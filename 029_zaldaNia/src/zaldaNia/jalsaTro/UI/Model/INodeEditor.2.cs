using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Support.Annotations;
using zaldaNia.jalsaTro.UI.Drawing;

namespace zaldaNia.jalsaTro.UI.Model
{
	/// <summary>
	/// Callback interface used to create or refresh the view representation
	/// when collapsing or expanding a <see cref="IFoldedGraph" /> instance's local root
	/// group node.
	/// </summary>
	public interface INodeEditor : ILabelEditor
	{
		/// <summary>
		/// Sets the style of a newly created super folder node.
		/// </summary>
		void SetStyle( INodeStyle nodeStyle );

		/// <summary>
		/// Sets the bounds of a newly created super folder node to the given <paramref name="bounds" />.
		/// </summary>
		void SetBounds( RectD bounds );

		/// <summary>
		/// Sets the location model parameter of a port at the border of the master Graph's local root node.
		/// </summary>
		void SetPortLocation( [NotNull] IPort port, [NotNull] IPortLocationModelParameter locationParameter );

		/// <summary>
		/// Sets the port style of a port added to the master Graph's local root.
		/// </summary>
		void SetPortStyle( [NotNull] IPort port, [NotNull] IPortStyle portStyle );
	}
}
