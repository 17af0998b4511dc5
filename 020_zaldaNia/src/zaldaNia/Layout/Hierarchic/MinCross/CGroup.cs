/*
 * Holds one group within a layer: an ordered node list, a source node fixed at construction, an
 * optional target, a layer index, a side flag, links to a parent and a child group, and an integer
 * position with cluster counters. Permutation treats the parent's and the child's positions as the
 * ends of an interval and uses the cluster sizes as extra spacing. Compaction and the simplex step
 * write Position.
 */
using zaldaNia.Algorithms;
using zaldaNia.Algorithms.Util;

namespace zaldaNia.Layout.Hierarchic.MinCross
{
	internal class CGroup
	{
		/// <summary>
		/// The given node becomes Source only. It is not put into Nodes, which starts empty and is
		/// filled through AddNode.
		/// </summary>
		public CGroup(Node node, int layer, short state)
		{
			m_source = node;
			m_layer = layer;
			m_side = state;
            m_nodes = new YList();
		}

		public virtual void AddNode(Node node)
		{
			m_nodes.Add(node);
		}

		public virtual Node Target
		{
			get { return m_target; }
			set { m_target = value; }
		}

		public virtual Node Source
		{
			get { return m_source; }
		}

		public virtual int GetLayer()
		{
			return m_layer;
		}

		public virtual short Side
		{
			get { return m_side; }
		}

		/// <summary>
		/// Side 0 is the first side and 1 is the second. Any other short value makes both flags
		/// false.
		/// </summary>
		public virtual bool IsSecondSide
		{
			get { return m_side == 1; }
		}

		public virtual bool IsFirstSide
		{
			get { return m_side == 0; }
		}

		/// <summary>
		/// Both links are set in one call and stay null until it is made. Permutation dereferences
		/// them for every group it sorts.
		/// </summary>
		public virtual void SetGroups(CGroup parentGroup, CGroup childGroup)
		{
			m_parentGroup = parentGroup;
			m_childGroup = childGroup;
		}

		public virtual CGroup ParentGroup
		{
			get { return m_parentGroup; }
		}

		public virtual CGroup ChildGroup
		{
			get { return m_childGroup; }
		}

		public virtual Node FirstNode
		{
			get { return (Node)m_nodes.First; }
		}

		public virtual Node LastNode
		{
			get { return (Node)m_nodes.Last; }
		}

		public virtual YList Nodes
		{
			get { return m_nodes; }
		}

		public virtual int Position
		{
			get { return m_position; }
			set { m_position = value; }
		}

		/// <summary>
		/// Joins the nodes' own string forms with "-", so nodes a, b and c print as "a-b-c".
		/// </summary>
		public override string ToString()
		{
			System.Text.StringBuilder buffer = new System.Text.StringBuilder();
			string prefix = string.Empty;
            YListIterator it = m_nodes.Iterator();
			while (it.MoveNext())
			{
				buffer.Append(prefix);
				buffer.Append(it.Current());
				prefix = "-";
			}
			return buffer.ToString();
		}

		public virtual int ClusterId
		{
			get { return m_clusterID; }
			set { m_clusterID = value; }
		}

		public virtual int ClusterSize
		{
			get { return m_clusterSize; }
			set { m_clusterSize = value; }
		}

		public virtual int ClusterSizeAbove
		{
			get { return m_clusterSizeAbove; }
			set { m_clusterSizeAbove = value; }
		}

		public virtual int ClusterSizeBelow
		{
			get { return m_clusterSizeBelow; }
			set { m_clusterSizeBelow = value; }
		}

		/// <summary>
		/// Returns the node count as a double. Permutation's split-pair test compares it with
		/// exactly 2.
		/// </summary>
		public virtual double GetSize()
		{
			return m_nodes.Count;
		}

		private Node m_source;
		private Node m_target;
		private int m_layer;
		private short m_side;
		private CGroup m_parentGroup;
		private CGroup m_childGroup;
		private YList m_nodes;
		private int m_position;
		private int m_clusterID;
		private int m_clusterSize;
		private int m_clusterSizeAbove;
		private int m_clusterSizeBelow;
	}

}
