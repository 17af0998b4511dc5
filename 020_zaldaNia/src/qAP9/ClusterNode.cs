/*
 * Models a node in a tree of cluster nodes. Each node holds an interval (start and extent, plus a
 * secondary pair and a shift), a circle index, an order, a weight and two optional child lists
 * that are created lazily. The interval's center is start plus half the extent, and children can
 * be sorted by ascending order.
 */
using System.Collections.Generic;
namespace qAP9
{
	/// <summary>
	/// Holds the properties of a hierarchical cluster node that may contain further cluster nodes.
	/// </summary>
	internal class ClusterNode
	{
		internal double width;
		internal double start;
		internal double extent;
		internal double secondaryStart;
		internal double secondaryExtent;
		internal double shift;
		internal double weight;
		internal int circleIndex;
		internal int order;
		internal double angle;
		internal ClusterNode target;
		internal qqOh children;
		internal qqOh linkedChildren;

		public ClusterNode(int order, int circleIndex)
		{
			this.order = order;
			this.circleIndex = circleIndex;
		}

		/// <summary>
		/// Midpoint of the interval; for example, start 10 and extent 4 give 12.
		/// </summary>
		internal virtual double getCenter()
		{
			return start + extent / 2;
		}

		/// <summary>
		/// Clears only the interval values and the shift. Width, weight, angle, order, circle
		/// index, target and both child lists keep their values.
		/// </summary>
		internal virtual void reset()
		{
			start = 0;
			extent = 0;
			secondaryExtent = 0;
			shift = 0;
			secondaryStart = 0;
		}

		/// <summary>
		/// The list is created on the first add, so children stays null for a node that never
		/// received one; hasChildren and sortChildren handle that null.
		/// </summary>
		public virtual void addChild(ClusterNode child)
		{
			if (children == null)
			{
				children = new qqOh();
			}
			children.Add(child);
		}

		public virtual void addLinkedChild(ClusterNode child)
		{
			if (linkedChildren == null)
			{
				linkedChildren = new qqOh();
			}
			linkedChildren.Add(child);
		}

		public virtual bool hasChildren()
		{
			return children != null && !children.kqOp();
		}

		public virtual void sortChildren()
		{
			if (children != null)
			{
				children.iqOg(new OrderComparer());
			}
		}

		private sealed class OrderComparer : IComparer<object>
		{
			public OrderComparer()
			{
			}

			public int Compare(object g, object h)
			{
				ClusterNode k = (ClusterNode)g, i = (ClusterNode)h;
				// Maps the difference of the orders to -1, 0 or 1; for example, orders 3 and 7
				// give -4 and so -1.
				int j = k.order - i.order;
				return j >= 0 ? j > 0 ? 1 : 0 : -1;
			}
		}
	}
}
