/*
 * A Dhcg subclass bound to a node, whose LYEm reports the node's Layout each time it is called.
 */
using zaldaNia.Geometry;
using zaldaNia.Graph;

namespace jhp8
{
	internal class Rhc2 : Dhcg
	{
		/// <summary>
		/// When no point is passed, the point is derived from node.Layout through MhbE.Ahb5.
		/// </summary>
		public Rhc2([Lh03] INode node, khcb changeCallback) : this(node, MhbE.Ahb5(node.Layout), changeCallback)
		{
		}

		public Rhc2([Lh03] INode node, PointD point, khcb changeCallback) : base(point, changeCallback, node)
		{
		}

		public override IPoint LYEm()
		{
			return ((INode)ehcJ).Layout;
		}
	}
}
