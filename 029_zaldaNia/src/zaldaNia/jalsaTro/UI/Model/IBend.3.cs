using zaldaNia.Support.Annotations;
using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Model;

namespace zaldaNia.jalsaTro.UI.Model
{
	/// <summary>
	/// Represents a bend point within an <see cref="IEdge"/>.
	/// </summary>
	public interface IBend : IModelItem
	{
		/// <summary>
		/// The edge this bend belongs to.
		/// </summary>
		IEdge Owner { get; }

		/// <summary>
		/// Gets the location of this instance.
		/// </summary>
		[NotNull]
		IReadOnlyPosition Location { get; }
	}
}
