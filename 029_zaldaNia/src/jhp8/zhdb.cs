/*
 * A Dhcg subclass bound to a port, whose LYEm recomputes the location through ihX5.ChJq on each
 * call.
 */
using zaldaNia.Geometry;

namespace jhp8
{
	internal class zhdb : Dhcg
	{
		public zhdb([Lh03] ohEX port, PointD point, khcb changeCallback) : base(point, changeCallback, port)
		{
		}

		/// <summary>
		/// When no point is passed, the starting point comes from ihX5.XhJV applied to the port.
		/// </summary>
		public zhdb([Lh03] ohEX port, khcb changeCallback) : this(port, ihX5.XhJV(port), changeCallback)
		{
		}

		public override IPoint LYEm()
		{
			return ihX5.ChJq((ohEX)ehcJ);
		}
	}
}
