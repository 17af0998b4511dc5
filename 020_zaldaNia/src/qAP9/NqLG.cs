/*
 * Finds groups of neighbours whose EApx() is 1 around each qualifying centre node, and returns
 * them from Gjn0 as thYK entries. For every centre whose EApx() reaches minCount and that the
 * bhYQ.Thuh provider does not flag, GroupLeaves sorts those neighbours into buckets. A LeafKey
 * decides the bucket: it combines the centre, a direction code taken from the bhYQ.yhul edge
 * value, and the bhYQ.RhuR label. With combineLargestGroup off, Gjn0 emits every bucket that is
 * large enough. With it on, Gjn0 emits only the largest bucket whose label matches the centre's,
 * with the centre appended. CollectLeafEdges supplies each group's edge set.
 */
using System;
using System.Collections.Generic;

namespace qAP9
{
	using IEdge = zaldaNia.Algorithms.Edge;
	using Graph = zaldaNia.Algorithms.Graph;

	internal class NqLG : Wqoo
	{
		[System.Runtime.CompilerServices.SpecialName]virtual public bool a()
		{
			return combineLargestGroup;
		}

		[System.Runtime.CompilerServices.SpecialName]virtual public void a(bool value)
		{
			this.combineLargestGroup = value;
		}

		[System.Runtime.CompilerServices.SpecialName]virtual public int b()
		{
			return minimumGroupSize;
		}

		[System.Runtime.CompilerServices.SpecialName]virtual public void a(int value)
		{
			this.minimumGroupSize = value;
		}

		/// <summary>
		/// Default 3. Gjn0 turns it into minCount = max(1, value - 1), so the default needs at
		/// least 2 leaves, and any value of 2 or less gives 1.
		/// </summary>
		private int minimumGroupSize = 3;
		/// <summary>
		/// When true (the default), Gjn0 keeps at most one group per centre and adds the centre to
		/// it. When false, it keeps every large-enough bucket without the centre.
		/// </summary>
		private bool combineLargestGroup = true;

		internal override IList<object> Gjn0(Graph graph)
		{
			Lqf3 list = new Lqf3();
			// Example: minimumGroupSize 3 gives minCount 2. The same threshold filters centres by
			// EApx() and buckets by Count.
			int minCount = Math.Max(1, this.minimumGroupSize - 1);
			// Any of these providers may be null. Edge values then count as 0 and labels as null,
			// and no node is excluded.
			IDataProvider EdgeLengths = graph.ijb7(bhYQ.yhul);
			IDataProvider NodeLabels = graph.ijb7(bhYQ.RhuR);
			IDataProvider ProjNodes = graph.ijb7(bhYQ.Thuh);
			gqJh NodeCursor = graph.Vjbm();
			while (NodeCursor.vj5N())
			{
				rAp6 node = NodeCursor.qjnJ;
				// Centres flagged by Thuh are skipped, just as GroupLeaves skips flagged leaves.
				if (node.EApx() >= minCount && (ProjNodes == null || !ProjNodes.GetBool(node)))
				{
					Cqsf[] path = GroupLeaves(node, EdgeLengths, NodeLabels, ProjNodes);
					if (path.Length > 0)
					{
						if (!this.combineLargestGroup)
						{
							for (int j = 0; j < path.Length; j++)
							{
								// Each qualifying bucket is emitted as it stands, without the
								// centre.
								if (path[j].Count >= minCount)
								{
									list.Add(new thYK(Convert.ToSByte(2), path[j], (Phhn)null, CollectLeafEdges(path[j])));
								}
							}
						}
						else
						{
							// A bucket is a candidate only if the label of its CqsZ() equals the
							// centre's label, and null matches only null.
							object label = NodeLabels != null ? NodeLabels.Get(node) : null;
							Cqsf largest = null;
							for (int i = 0; i < path.Length; i++)
							{
								object leafLabel = NodeLabels != null ? NodeLabels.Get(path[i].CqsZ()) : null;
								bool sameLabel = label == null ? leafLabel == null : label.Equals(leafLabel);
								// Strict < keeps the earliest bucket on ties: buckets of sizes 2,
								// 3 and 3 pick the first bucket of size 3.
								if (sameLabel && (largest == null || largest.Count < path[i].Count))
								{
									largest = path[i];
								}
							}
							// The size check runs before the centre is added, so an emitted group
							// has at least minCount + 1 nodes.
							if (largest != null && largest.Count >= minCount)
							{
								// The edges are collected before the centre is appended, so the
								// EApx() == 1 check in CollectLeafEdges sees only leaves.
								Phhn edges = CollectLeafEdges(largest);
								largest.Add(node);
								thYK group = new thYK(Convert.ToSByte(2), largest, edges);
								this.a(node, group, (ISet<object>)new oqwb((ICollection<object>)edges));
								list.Add(group);
							}
						}
					}
				}
				NodeCursor.fj57();
			}
			return list;
		}

		/// <summary>
		/// Returns the first edge from QApv() of every node in leaves. Throws
		/// InvalidOperationException if any node's EApx() is not 1.
		/// </summary>
		private static Phhn CollectLeafEdges(Cqsf leaves)
		{
			Phhn o = new Phhn();
			for (gqJh sj = leaves.iqsw(); sj.vj5N(); sj.fj57())
			{
				rAp6 node = sj.qjnJ;
				if (node.EApx() == 1)
				{
					o.Add(node.QApv().SjnK);
				}
				else
				{
					throw new System.InvalidOperationException();
				}
			}
			return o;
		}

		/// <summary>
		/// Buckets center's EApx() == 1 neighbours that excluded does not flag, by LeafKey. The
		/// keys list records each key on first sight, so the result follows first-seen order.
		/// </summary>
		private static Cqsf[] GroupLeaves(rAp6 center, IDataProvider edgeValues, IDataProvider labels, IDataProvider excluded)
		{
			qqOh keys = new qqOh();
			Bqwq groups = new Bqwq();
			fqJR EdgeCursor = center.QApv();
			while (EdgeCursor.vj5N())
			{
				IEdge edg = EdgeCursor.SjnK;
				rAp6 node = edg.jAye(center);
				if (node.EApx() == 1 && (excluded == null || !excluded.GetBool(node)))
				{
					// Without edge values d stays 0, so every leaf gets direction code 2 and only
					// labels split the buckets.
					double d = 0;
					if (edgeValues != null)
					{
						d = edgeValues.GetDouble(edg);
					}
					double iel = d;
					object graphId = null;
					if (labels != null)
					{
						graphId = labels.Get(node);
					}
					LeafKey id = new LeafKey(center, edg, iel, graphId);
					// The first leaf for a key opens a new bucket. Later leaves with an equal key
					// are appended to it.
					if (!groups.ContainsKey(id))
					{
						Cqsf l = new Cqsf(node);
						groups.set_Item(id, l);
						keys.Add(id);
					}
					else
					{
						((Cqsf)groups.get_Item(id)).Add(node);
					}
				}
				EdgeCursor.fj57();
			}
			Cqsf[] result = new Cqsf[keys.Count];
			int num = 0;
			for (IIterator it = keys.b(); it.HasNext(); num++)
			{
				result[num] = (Cqsf)groups.get_Item(it.Next());
			}
			return result;
		}

		/// <summary>
		/// Bucket key. Equals and GetHashCode use center, direction and groupId, so the edge and
		/// the raw value matter only through direction.
		/// </summary>
		private class LeafKey
		{
			private readonly rAp6 center;
			private readonly sbyte direction;
			private readonly object groupId;
			internal LeafKey(rAp6 center, IEdge edge, double value, object groupId)
			{
				this.center = center;
				this.direction = DirectionOf(center, edge, value);
				this.groupId = groupId;
			}

			/// <summary>
			/// Returns 2 for zero. For a positive value it returns 1 when center is the edge's
			/// Source, else 0, and a negative value flips that: value -5 on an edge whose Source is
			/// center gives 0.
			/// </summary>
			private static sbyte DirectionOf(rAp6 center, IEdge edge, double value)
			{
				if (value == 0)
				{
					return 2;
				}
				if (value > 0)
				{
					return Convert.ToSByte((edge.Source == center ? 1 : 0));
				}
				return Convert.ToSByte((edge.Source != center ? 1 : 0));
			}

			public override bool Equals(object obj)
			{
				if (this == obj)
				{
					return true;
				}
				if (obj == null)
				{
					return false;
				}
				if (this.GetType() != obj.GetType())
				{
					return false;
				}
				LeafKey azt = (LeafKey)obj;
				if (this.direction != azt.direction)
				{
					return false;
				}
				if (!this.center.Equals(azt.center))
				{
					return false;
				}
				// A null groupId equals only another null groupId.
				if (groupId != null)
				{
					return groupId.Equals(azt.groupId);
				}
				return azt.groupId == null;
			}

			public override int GetHashCode()
			{
				// Combines the same three fields that Equals compares, so equal keys hash alike.
				int result = this.center.GetHashCode();
				result = 31*result + this.direction;
				result = 31*result + (groupId == null ? 0 : groupId.GetHashCode());
				return result;
			}
		}
	}
}
