/*
 * A Dhcg subclass bound to a Thvs bend, whose LYEm reads the bend's current Location.
 */
using zaldaNia.Geometry;

namespace jhp8
{
	internal class JhxS : Dhcg
	{
		public JhxS([Lh03] Thvs bend, PointD point, khcb changeCallback) : base(point, changeCallback, bend)
		{
		}

		/// <summary>
		/// When no point is passed, the bend's Location, converted by VhbS.RhiH, becomes the point.
		/// </summary>
		public JhxS([Lh03] Thvs bend, khcb changeCallback) : this(bend, VhbS.RhiH(bend.Location), changeCallback)
		{
		}

		public override IPoint LYEm()
		{
			return ((Thvs)ehcJ).Location;
		}
	}
}
