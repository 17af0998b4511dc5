/*
 * Read-only view of a port: its owner, location, style and the location model parameter that
 * places it, which IGraph.SetPortLocationParameter replaces.
 */
using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Model;
using zaldaNia.Support.Annotations;
using zaldaNia.jalsaTro.UI.Drawing;

namespace zaldaNia.jalsaTro.UI.Model
{
	/// <summary>
	/// Port accessor interface.
	/// </summary>
	public interface IPort : IModelItem
	{
		IPortOwner Owner { get; }

		[NotNull]
		IPoint Location { get; }

		[NotNull]
		IPortStyle Style { get; }

		[NotNull]
		IPortLocationModelParameter LocationModelParameter { get; }
	}
}
