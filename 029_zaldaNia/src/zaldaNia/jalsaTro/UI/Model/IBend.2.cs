using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas.Model;
using zaldaNia.Support.Annotations;

namespace zaldaNia.jalsaTro.UI.Model
{

	/// <summary>
	/// The interface for the bends of an edge.
	/// </summary>
	public interface IBend : IModelItem
	{
		/// <summary>
		/// The edge the bend belongs to.
		/// </summary>
		IEdge Owner { get; }

		/// <summary>
		/// A live point, so read its coordinates again after a move rather than caching them.
		/// </summary>
		[NotNull]
		IPoint Location { get; }
	}

}
