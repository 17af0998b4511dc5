/*
 * A stateless object that acts as a port location model and as its own parameter. Its Model is
 * itself, CreateParameter returns itself, and every location it computes is the origin. It reports
 * support for every owner, returns no lookup result, and hands out an empty context.
 */
using System;
using zaldaNia.Geometry;

namespace zaldaNia.Graph.Model
{
	/// <summary>
	/// Port location model that is its own parameter and always places the port at the origin.
	/// </summary>
	internal sealed class FixedPortLocationModelParameter : IPortLocationModelParameter, ICloneable, IPortLocationModel, ILookup
	{
		private FixedPortLocationModelParameter()
		{
		}

		public object Clone()
		{
			return this;
		}

		public IPortLocationModel Model
		{
			get { return this; }
		}

		public bool Supports(IPortOwner owner)
		{
			return true;
		}

		public object Lookup(Type type)
		{
			return null;
		}

		public PointD GetLocation(IPort port, IPortLocationModelParameter locationParameter)
		{
			// Ignores both arguments, so any port that uses this model sits at PointD.Origin
			// whatever its owner is.
			return PointD.Origin;
		}

		public IPortLocationModelParameter CreateParameter(IPortOwner owner, PointD location)
		{
			return this;
		}

		public ILookup GetContext(IPort port, IPortLocationModelParameter locationParameter)
		{
			return Lookups.Empty;
		}

		internal static readonly IPortLocationModel ModelInstance = new FixedPortLocationModelParameter();

		internal static readonly IPortLocationModelParameter Instance = new FixedPortLocationModelParameter();
	}
}
