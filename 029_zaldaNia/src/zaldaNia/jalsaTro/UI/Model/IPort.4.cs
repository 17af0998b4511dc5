using zaldaNia.Support.Annotations;
using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Model;
using zaldaNia.jalsaTro.UI.Drawing;

namespace zaldaNia.jalsaTro.UI.Model
{
	/// <summary>
	/// This interface represents a port at the boundary of an <see cref="IPortOwner"/>.
	/// </summary>
	public interface IPort : IModelItem
	{
		/// <summary>
		/// Gets the owning <see cref="IPortOwner"/> instance.
		/// </summary>
		IPortOwner Owner { get; }

		/// <summary>
		/// The location of this instance.
		/// </summary>
		[NotNull]
		IReadOnlyPosition Location { get; }

		/// <summary>
		/// Gets the visual style of this instance.
		/// </summary>
		[NotNull]
		IPortStyle Style { get; }

		/// <summary>
		/// The parameter object to determine the location of this port with help of
		/// an <see cref="IPortLocationModel"/> instance.
		/// </summary>
		[NotNull]
		IPortLocationModelParameter LocationModelParameter { get; }
	}
}
