/*
 * Declares port placement: a cloneable parameter tied to its model, a model that turns a port and
 * parameter into a PointD and builds a parameter from an owner and a point, and a handler that
 * receives the old parameter when it changes.
 */
using System;
using zaldaNia.Support;
using zaldaNia.Support.Annotations;
using zaldaNia.Canvas.Model;
using zaldaNia.Canvas.Geometry.Structs;
namespace zaldaNia.jalsaTro.UI.Model
{
	public delegate void PortParameterChangedHandler(IPort port, IPortLocationModelParameter oldParameter);
	public interface IPortLocationModelParameter : ICloneable
	{
		[NotNull]
		IPortLocationModel Model
		{
			get;
		}
		bool Supports([NotNull] IPortOwner portOwner);
	}
	public interface IPortLocationModel : ITypeLookup
	{
		PointD GetLocation([NotNull] IPort port, [NotNull] IPortLocationModelParameter parameter);
		/// <summary>
		/// Works in the opposite direction to GetLocation, from an owner and point to a parameter,
		/// and is annotated never to return null.
		/// </summary>
		[NotNull]
		IPortLocationModelParameter CreateParameter([NotNull] IPortOwner portOwner, PointD location);
		[NotNull]
		ITypeLookup GetContext([NotNull] IPort port, [NotNull] IPortLocationModelParameter parameter);
	}
}
