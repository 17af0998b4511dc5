/*
 * Holds the settings of one node constraint on a layout graph: minimum, preferred and maximum
 * distances, optional start and end nodes, an inactive flag, sets of fixed and excluded nodes,
 * sets of included and ignored items, and integer counts keyed by arbitrary items. Each set and
 * the count map is created only on its first add, so a null field means nothing was ever added.
 * GetCount resolves a node through its parent in the graph. Copy duplicates the node and item sets
 * but shares the count map.
 */
using System.Collections;
using System.Collections.Generic;

namespace Algorithms.Organic
{
	internal class NodeConstraintInfo
	{
		/// <summary>
		/// Used only by GetCount to find a node's parent, and passed on by Copy.
		/// </summary>
		private readonly LayoutGraph graph;

		private double minDistance;

		private double preferredDistance;

		private double maxDistance;

		private ObjectSet fixedNodes;

		private ObjectSet includedItems;

		private ObjectSet ignoredItems;

		private ObjectSet excludedNodes;

		/// <summary>
		/// Keyed by whatever SetCount receives; GetCount looks it up with a node's parent, so keys
		/// are expected to be parent objects.
		/// </summary>
		private ObjectIntMap counts;

		private bool inactive;

		private Node startNode;

		private Node endNode;

		internal NodeConstraintInfo(LayoutGraph g)
		{
			graph = g;
		}

		public virtual Node GetStartNode()
		{
			return startNode;
		}

		public virtual void SetStartNode(Node node)
		{
			startNode = node;
		}

		public virtual Node GetEndNode()
		{
			return endNode;
		}

		public virtual void SetEndNode(Node node)
		{
			endNode = node;
		}

		public virtual bool IsInactive()
		{
			return inactive;
		}

		public virtual void SetInactive(bool value)
		{
			inactive = value;
		}

		public virtual double GetMinDistance()
		{
			return minDistance;
		}

		public virtual void SetMinDistance(double value)
		{
			minDistance = value;
		}

		public virtual double GetPreferredDistance()
		{
			return preferredDistance;
		}

		public virtual void SetPreferredDistance(double value)
		{
			preferredDistance = value;
		}

		public virtual double GetMaxDistance()
		{
			return maxDistance;
		}

		public virtual void SetMaxDistance(double value)
		{
			maxDistance = value;
		}

		public virtual void AddFixedNode(Node node)
		{
			if (fixedNodes == null)
			{
				fixedNodes = new ObjectSet();
			}
			fixedNodes.Add(node);
		}

		public virtual bool IsFixedNode(Node node)
		{
			return fixedNodes != null && fixedNodes.Contains(node);
		}

		/// <summary>
		/// True once any node has been added, since the set is created on the first add.
		/// </summary>
		public virtual bool HasFixedNodes()
		{
			return fixedNodes != null;
		}

		public virtual void AddExcludedNode(Node node)
		{
			if (excludedNodes == null)
			{
				excludedNodes = new ObjectSet();
			}
			excludedNodes.Add(node);
		}

		public virtual bool IsExcludedNode(Node node)
		{
			return excludedNodes != null && excludedNodes.Contains(node);
		}

		public virtual bool HasExcludedNodes()
		{
			return excludedNodes != null;
		}

		public virtual void AddIgnoredItem(object item)
		{
			if (ignoredItems == null)
			{
				ignoredItems = new ObjectSet();
			}
			ignoredItems.Add(item);
		}

		public virtual void AddIncludedItem(object item)
		{
			if (includedItems == null)
			{
				includedItems = new ObjectSet();
			}
			includedItems.Add(item);
		}

		public virtual bool IsIncludedItem(object item)
		{
			return includedItems != null && includedItems.Contains(item);
		}

		public virtual bool IsIgnoredItem(object item)
		{
			return ignoredItems != null && ignoredItems.Contains(item);
		}

		/// <summary>
		/// A null or empty list gives false rather than a vacuous true; otherwise every element
		/// must be in the included set.
		/// </summary>
		public virtual bool AreAllIncluded(IList<object> items)
		{
			if (items == null)
			{
				return false;
			}
			if (CollectionUtil.IsEmpty((ICollection<object>)items))
			{
				return false;
			}
			for (int i = 0; i < items.Count; i++)
			{
				object item = items[i];
				if (!IsIncludedItem(item))
				{
					return false;
				}
			}
			return true;
		}

		public virtual void SetCount(object item, int count)
		{
			if (counts == null)
			{
				counts = Maps.CreateHashMap();
			}
			counts.SetInt(item, count);
		}

		/// <summary>
		/// Returns 0 when inactive or when SetCount was never called. Otherwise it looks up the
		/// node's parent: after SetCount(p, 3), a child of p yields 3, while a node whose parent
		/// has no entry yields 1.
		/// </summary>
		public virtual int GetCount(Node g)
		{
			if (!inactive)
			{
				if (counts != null)
				{
					object obj = graph.GetParent(g);
					if (counts.Get(obj) == null)
					{
						return 1;
					}
					return counts.GetInt(obj);
				}
			}
			return 0;
		}

		/// <summary>
		/// True only when the constraint is active and GetCount is positive, so a count explicitly
		/// set to 0 or below counts as absent.
		/// </summary>
		public virtual bool HasCount(Node g)
		{
			if (!IsInactive() && GetCount(g) > 0)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// The four node and item sets get new ObjectSet instances, so adding to the copy leaves
		/// the source unchanged. The counts map is assigned by reference, so when it already
		/// exists, SetCount on either object changes both.
		/// </summary>
		internal static NodeConstraintInfo Copy(NodeConstraintInfo source)
		{
			return new NodeConstraintInfo(source.graph)
			{
				inactive = source.inactive,
				minDistance = source.minDistance,
				preferredDistance = source.preferredDistance,
				maxDistance = source.maxDistance,
				startNode = source.startNode,
				endNode = source.endNode,
				counts = source.counts,
				fixedNodes = ((source.fixedNodes != null) ? new ObjectSet((ICollection<object>)source.fixedNodes) : null),
				excludedNodes = ((source.excludedNodes != null) ? new ObjectSet((ICollection<object>)source.excludedNodes) : null),
				includedItems = ((source.includedItems != null) ? new ObjectSet((ICollection<object>)source.includedItems) : null),
				ignoredItems = ((source.ignoredItems != null) ? new ObjectSet((ICollection<object>)source.ignoredItems) : null)
			};
		}
	}
}
