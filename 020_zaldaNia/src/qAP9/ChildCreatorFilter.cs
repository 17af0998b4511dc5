/*
 * Collects groups of child nodes that share a parent so they can be handled as one unit.
 * CreateChildGroups visits the nodes from graph.Vjbm(). For each qualifying parent, GetChildGroups
 * sorts its qualifying neighbours into buckets keyed by GroupKey, and every bucket with at least
 * minimumChildCount members is kept with the parent appended. The overridable AcceptNode,
 * AcceptChild and GetGroupId hooks decide which nodes qualify and how they are bucketed; the base
 * versions accept everything and read ids from the graph's ElHJ.QlHL map. CreateChildGroups stores
 * that map and the direction map in fields that GetChildGroups and GetGroupId read later.
 */
using System;

namespace qAP9
{
	internal class ChildCreatorFilter
	{
		public ChildCreatorFilter()
		{
		}

		internal virtual bool AcceptNode(rAp6 node)
		{
			return true;
		}

		internal virtual bool AcceptChild(rAp6 child, rAp6 parent)
		{
			return true;
		}

		internal virtual object GetGroupId(rAp6 node)
		{
			// With no map, or no id for the node, it falls back to the shared NoGroup sentinel, so
			// every node without an id lands in one bucket.
			object groupId = (this.groupIdMap != null) ? this.groupIdMap.Get(node) : null;
			if (groupId == null)
			{
				return ChildCreatorFilter.NoGroup;
			}
			return groupId;
		}

		internal virtual Lqf3 CreateChildGroups(LqyC graph, int minimumChildCount, IDataProvider edgeDirectionMap, bool considerDirection)
		{
			// A value below 2 is rejected before any field is set.
			if (minimumChildCount < 2)
			{
				throw new ArgumentException("Minimum child count must be greater than or equal to 2");
			}
			// Both maps are replaced on every call and are read per child by GetGroupId and
			// GetChildGroups.
			this.groupIdMap = graph.ijb7(ElHJ.QlHL);
			this.directedMap = edgeDirectionMap;
			// The klQi helper is queried through vYUD and MYUt for each candidate and is released
			// by TjeK after the loop.
			klQi tree = new klQi(graph);
			Lqf3 groups = new Lqf3();
			gqJh nc = graph.Vjbm();
			while (nc.vj5N())
			{
				rAp6 node = nc.qjnJ;
				// When considerDirection is true, AcceptNode and the tree.vYUD test are skipped
				// for the parent; only the EApx() threshold applies.
				if (node.EApx() >= minimumChildCount && (considerDirection || (this.AcceptNode(node) && !tree.vYUD(node))))
				{
					Cqsf[] childGroups = this.GetChildGroups(node, tree, considerDirection);
					for (int i = 0; i < childGroups.Length; i++)
					{
						// Buckets below the threshold are dropped, and the parent is appended
						// last, so a kept bucket of 3 children becomes a Cqsf of 4 nodes ending
						// with the parent.
						if (childGroups[i].Count >= minimumChildCount)
						{
							childGroups[i].Add(node);
							groups.Add(childGroups[i]);
						}
					}
				}
				nc.fj57();
			}
			tree.TjeK();
			return groups;
		}

		private Cqsf[] GetChildGroups(rAp6 parent, klQi tree, bool considerDirection)
		{
			Lqf3 keys = new Lqf3();
			Bqwq groupsByKey = new Bqwq();
			// A child is taken only if its MYUt owner equals the parent's, so one bucket never
			// mixes owners.
			rAp6 parentOwner = tree.MYUt(parent);
			fqJR ec = parent.QApv();
			while (ec.vj5N())
			{
				zaldaNia.Algorithms.Edge edge = ec.SjnK;
				rAp6 child = edge.jAye(parent);
				if (child.EApx() == 1 && !tree.vYUD(child) && tree.MYUt(child) == parentOwner && this.AcceptChild(child, parent) && this.AcceptNode(child))
				{
					// An edge counts as directed only when direction is wanted, a map exists and
					// the map's value for the edge is non-zero.
					bool directed = considerDirection && this.directedMap != null && this.directedMap.GetDouble(edge) != 0.0;
					GroupKey key = new GroupKey(parent, edge, this.GetGroupId(child), directed);
					// keys records each new key in first-seen order, and both result arrays below
					// are built in that order.
					if (!groupsByKey.ContainsKey(key))
					{
						Cqsf group = new Cqsf(child);
						groupsByKey.set_Item(key, group);
						keys.Add(key);
					}
					else
					{
						((Cqsf)groupsByKey.get_Item(key)).Add(child);
					}
				}
				ec.fj57();
			}
			// Without direction, several buckets collapse to the single largest one. Because the
			// comparison is strict, the first bucket seen wins a tie: sizes 2, 5, 5 return the
			// first 5-member bucket. With zero keys, an empty array is returned.
			if (!considerDirection && keys.get_Count() > 1)
			{
				Cqsf[] largest = new Cqsf[1];
				int maxCount = 0;
				int i = 0;
				while (i < keys.get_Count())
				{
					Cqsf group = (Cqsf)groupsByKey.get_Item((GroupKey)keys.get_Item(i));
					if (group.Count > maxCount)
					{
						maxCount = group.Count;
						largest[0] = group;
					}
					i++;
				}
				return largest;
			}
			Cqsf[] result = new Cqsf[keys.get_Count()];
			for (int i = 0; i < keys.get_Count(); i++)
			{
				result[i] = (Cqsf)groupsByKey.get_Item((GroupKey)keys.get_Item(i));
			}
			return result;
		}

		private static readonly object NoGroup = new object();

		private IDataProvider directedMap;

		private IDataProvider groupIdMap;

		/// <summary>
		/// A bucket is identified by parent and group id and, for directed edges, by whether the
		/// edge leaves the parent. Incoming and outgoing children with the same id therefore form
		/// separate buckets, while outgoing stays false for undirected edges.
		/// </summary>
		private class GroupKey
		{
			private readonly rAp6 parent;

			private readonly object groupId;

			private readonly bool directed;

			private readonly bool outgoing;

			internal GroupKey(rAp6 parent, zaldaNia.Algorithms.Edge edge, object groupId, bool directed)
			{
				this.parent = parent;
				this.groupId = groupId;
				this.directed = directed;
				this.outgoing = (directed && edge.Source == parent);
			}

			public override bool Equals(object other)
			{
				return this == other || (other != null && base.GetType() == other.GetType() && this.parent.Equals(((GroupKey)other).parent) && this.groupId.Equals(((GroupKey)other).groupId) && this.directed == ((GroupKey)other).directed && this.outgoing == ((GroupKey)other).outgoing);
			}

			public override int GetHashCode()
			{
				// Combines the same four fields that Equals compares, using a multiplier of 31, so
				// equal keys hash alike.
				int hash = this.parent.GetHashCode();
				hash = 31 * hash + ((this.groupId == null) ? 0 : this.groupId.GetHashCode());
				hash = 31 * hash + (this.directed ? 1 : 0);
				return 31 * hash + (this.outgoing ? 1 : 0);
			}
		}
	}
}
