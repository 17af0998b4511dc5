/*
 * A Dhcg subclass bound to an edge end, which keeps the isSource flag and a location.
 */
using zaldaNia.Geometry;

namespace jhp8
{
	internal partial class qhxa : Dhcg
	{
		public qhxa([Lh03] Thdi edge, bool isSource, PointD point, khcb changeCallback, [Lh03] IPoint location) : base(point, changeCallback, edge)
		{
			VhxD = isSource;
			khx8 = location;
		}

		public bool a()
		{
			return VhxD;
		}

		/// <summary>
		/// This returns the location stored at construction, not a value read from the edge.
		/// </summary>
		public override IPoint LYEm()
		{
			return khx8;
		}
	}
}
