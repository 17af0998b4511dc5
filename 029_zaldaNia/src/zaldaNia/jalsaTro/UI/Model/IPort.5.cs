/*
 * Declares a port with its owner, a location as an IPoint rather than a PointD value, its style
 * and the parameter that places it.
 */
using zaldaNia.Support.Annotations;
using zaldaNia.Canvas.Model;
using zaldaNia.Canvas.Geometry;
using zaldaNia.jalsaTro.UI.Drawing;
namespace zaldaNia.jalsaTro.UI.Model
{
	public interface IPort : IModelItem
	{
		IPortOwner Owner
		{
			get;
		}
		[NotNull]
		IPoint Location
		{
			get;
		}
		[NotNull]
		IPortStyle Style
		{
			get;
		}
		[NotNull]
		IPortLocationModelParameter LocationModelParameter
		{
			get;
		}
	}
}
