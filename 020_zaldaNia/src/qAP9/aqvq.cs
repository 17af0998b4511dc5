/*
 * Works out which sides of a node each of its edges may use at that node, keeping them off the
 * sides held by one or two groups (uq6n), then stores per-edge port candidates in the wqvj
 * context. Method a lists the node's edges and builds a PortSideRestriction for each. Each
 * restriction is narrowed by IsSideAllowed and by the groups' sides. The pass restarts whenever a
 * group leaves some edge end with no side, after that group is handed to context.c. After a full
 * pass succeeds, AssignCandidates turns every restriction into candidates in the context's source
 * or target maps.
 */
using qAP9;
using System;
using System.Collections.Generic;
using zaldaNia.Algorithms;

namespace qAP9
{
	/// <summary>
	/// Keeps only the graph and context given at construction, so calls share no other state.
	/// </summary>
	internal class aqvq
	{
		private readonly LqyC graph;

		private readonly wqvj context;

		internal aqvq(LqyC b, wqvj c)
		{
			this.graph = b;
			this.context = c;
		}

		/// <summary>
		/// Runs passes over the node's edges until every edge end keeps at least one side, or until
		/// no group is left, in which case nothing is assigned.
		/// </summary>
		internal virtual void a(rAp6 node, uq6n firstGroup, uq6n secondGroup, IDataProvider nodeMap)
		{
			int firstCount = firstGroup.BjeZ().Count;
			int secondCount;
			if (secondGroup != null)
			{
				secondCount = secondGroup.BjeZ().Count;
			}
			else
			{
				secondCount = 0;
			}
			// If the node's EApx count equals the combined group sizes, the method returns without
			// touching the context.
			if (node.EApx() == firstCount + secondCount)
			{
				return;
			}
			lqaY edges = new lqaY(node.EApx());
			fqJR cursor = node.QApv();
			while (cursor.vj5N())
			{
				zaldaNia.Algorithms.Edge edge = cursor.SjnK;
				// Non-loop edges are always added; a self-loop is added only when edges.d(edge) is
				// false.
				if (!edge.gAy7() || !edges.d(edge))
				{
					edges.a(edge);
				}
				cursor.fj57();
			}
			Vqa3 restrictions = null;
			lqaY groups = new lqaY();
			groups.a(firstGroup);
			if (secondGroup != null)
			{
				groups.a(secondGroup);
			}
			bool valid = false;
			// Each failing pass has already called groups.a(i) with the index of the group that
			// caused the failure. The next pass starts again with fresh restrictions for every
			// edge.
			while (!valid)
			{
				if (groups.d())
				{
					return;
				}
				valid = true;
				restrictions = new Vqa3(edges.a());
				for (int i = 0; i < edges.a() && valid; i++)
				{
					zaldaNia.Algorithms.Edge edge = (zaldaNia.Algorithms.Edge)edges.b(i);
					aqvq.PortSideRestriction restriction = new aqvq.PortSideRestriction();
					if (edge.gAy7())
					{
						// The source end of a self-loop is settled first, because
						// KeepTargetSidesNearSource trims the target sides against the surviving
						// source sides.
						this.RestrictToAllowedSides(edge, restriction, true, nodeMap);
						valid = this.ExcludeGroupSides(edge, groups, restriction, true);
						if (!valid)
						{
							break;
						}
						this.RestrictToAllowedSides(edge, restriction, false, nodeMap);
						restriction.KeepTargetSidesNearSource();
						valid = this.ExcludeTargetGroupSides(edge, groups, restriction, nodeMap);
					}
					else
					{
						// For an ordinary edge only the end at this node is restricted; the far
						// end is left alone.
						bool atSource = (object)node == (object)edge.Source;
						this.RestrictToAllowedSides(edge, restriction, atSource, nodeMap);
						valid = this.ExcludeGroupSides(edge, groups, restriction, atSource);
					}
					if (valid)
					{
						restrictions.a(edge, restriction);
					}
				}
			}
			if (!groups.d())
			{
				for (int j = 0; j < edges.a(); j++)
				{
					zaldaNia.Algorithms.Edge edge = (zaldaNia.Algorithms.Edge)edges.b(j);
					if (!restrictions.c(edge))
					{
						continue;
					}
					aqvq.PortSideRestriction restriction = (aqvq.PortSideRestriction)restrictions.b(edge);
					if (edge.gAy7())
					{
						// A self-loop is reduced to one source side and one target side before
						// candidates are built for both ends.
						restriction.ChooseSelfLoopSides();
						this.AssignCandidates(node, edge, restriction, true);
						this.AssignCandidates(node, edge, restriction, false);
					}
					else
					{
						this.AssignCandidates(node, edge, restriction, (object)node == (object)edge.Source);
					}
				}
			}
		}

		/// <summary>
		/// Clears every side that IsSideAllowed rejects for this end, leaving the others as they
		/// were.
		/// </summary>
		private void RestrictToAllowedSides(zaldaNia.Algorithms.Edge edge, aqvq.PortSideRestriction restriction, bool atSource, IDataProvider nodeMap)
		{
			foreach (int side in restriction.GetAllowedSides(atSource))
			{
				if (!this.IsSideAllowed(edge, side, atSource, nodeMap))
				{
					restriction.Disallow(side, atSource);
				}
			}
		}

		/// <summary>
		/// Orientation values 0 and 2 count as vertical; any other value counts as horizontal.
		/// </summary>
		private bool IsVerticalOrientation()
		{
			sbyte orientation = (sbyte)this.context.pqvU.ojiL();
			return orientation == 0 || orientation == 2;
		}

		/// <summary>
		/// Returns false when nodeMap is null; otherwise compares the GetInt values of the edge's
		/// two end nodes.
		/// </summary>
		private static bool HasEqualEndValues(zaldaNia.Algorithms.Edge edge, IDataProvider nodeMap)
		{
			return nodeMap != null && nodeMap.GetInt(edge.Source) == nodeMap.GetInt(edge.Target);
		}

		/// <summary>
		/// Checks sources in fixed precedence: an edge constraint, then edge candidates, then node
		/// candidates. Only when none exist do the self-loop, equal-node-value and orientation
		/// fallbacks apply. A constraint with vjIS() true allows every side.
		/// </summary>
		private bool IsSideAllowed(zaldaNia.Algorithms.Edge edge, int side, bool atSource, IDataProvider nodeMap)
		{
			Jlly constraint = this.context.d(edge, atSource);
			ICollection<object> edgeCandidates = this.context.c(edge, atSource);
			bool hasCandidates = edgeCandidates != null && edgeCandidates.Count > 0;
			rAp6 node = atSource ? edge.Source : edge.Target;
			eqUe nodeCandidates = this.context.a(node);
			if (constraint != null)
			{
				return constraint.vjIS() || LllN.Olld(constraint).WjIM((lqzF)side);
			}
			if (hasCandidates)
			{
				IIterator candidateCursor = mqf8.c<object>(edgeCandidates);
				while (candidateCursor.HasNext())
				{
					if (((LllN)candidateCursor.Next()).WjIM((lqzF)side))
					{
						return true;
					}
				}
				return false;
			}
			if (nodeCandidates != null)
			{
				IIterator entryCursor = nodeCandidates.PjL3;
				while (entryCursor.HasNext())
				{
					eqUe.zqUN entry = (eqUe.zqUN)entryCursor.Next();
					LllN candidate = entry.OjL9;
					// A node candidate counts only if it has a direction other than 255, matches
					// the side, and its entry's djLR() is at least the node's EApx count.
					if (candidate.WjI7() != (lqzF)255 && this.MatchesSide(candidate, side) && entry.djLR() >= node.EApx())
					{
						return true;
					}
				}
				return false;
			}
			if (edge.gAy7())
			{
				return true;
			}
			if (aqvq.HasEqualEndValues(edge, nodeMap))
			{
				return true;
			}
			// Default rule: vertical layouts allow sides 1 and 2, and other layouts allow 8 and 4.
			if (this.IsVerticalOrientation())
			{
				return side == 1 || side == 2;
			}
			return side == 8 || side == 4;
		}

		/// <summary>
		/// When trimming left the target with no side, a group is chosen if its side is near a
		/// surviving source side and IsSideAllowed accepts it at the target. That group triggers a
		/// restart. Otherwise the normal group exclusion runs at the target end.
		/// </summary>
		private bool ExcludeTargetGroupSides(zaldaNia.Algorithms.Edge edge, lqaY groups, aqvq.PortSideRestriction restriction, IDataProvider nodeMap)
		{
			if (!restriction.HasAllowedSide(false))
			{
				for (int i = 0; i < groups.a(); i++)
				{
					uq6n group = (uq6n)groups.b(i);
					if (restriction.IsNearAllowedSide((int)group.Vjew(), true) && this.IsSideAllowed(edge, (int)group.Vjew(), false, nodeMap))
					{
						groups.a(i);
						this.context.c(this.graph, group);
						return false;
					}
				}
			}
			return this.ExcludeGroupSides(edge, groups, restriction, false);
		}

		/// <summary>
		/// Removes each group's side from this end, one group at a time. The first group that
		/// empties the end is handed to context.c, groups.a(i) is called with its index, and false
		/// is returned.
		/// </summary>
		private bool ExcludeGroupSides(zaldaNia.Algorithms.Edge edge, lqaY groups, aqvq.PortSideRestriction restriction, bool atSource)
		{
			// The group of the edge's far-end node is skipped, so an edge is never kept off the
			// side of the group it leads to. Self-loops have no such exemption.
			uq6n ownGroup = edge.gAy7() ? null : this.context.b(atSource ? edge.Target : edge.Source);
			for (int i = 0; i < groups.a(); i++)
			{
				uq6n group = (uq6n)groups.b(i);
				if (!object.ReferenceEquals(group, ownGroup))
				{
					restriction.Disallow((int)group.Vjew(), atSource);
					if (!restriction.HasAllowedSide(atSource))
					{
						this.context.c(this.graph, group);
						groups.a(i);
						return false;
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Uses the same precedence as IsSideAllowed to build candidates for one end. Any
		/// candidates found are stored in uqvB or sqvE, and the matching tqv6 or kqvv entry is
		/// cleared with a(edge).
		/// </summary>
		private void AssignCandidates(rAp6 node, zaldaNia.Algorithms.Edge edge, aqvq.PortSideRestriction restriction, bool atSource)
		{
			Lqf3 candidates = new Lqf3();
			Jlly constraint = this.context.d(edge, atSource);
			ICollection<object> edgeCandidates = this.context.c(edge, atSource);
			bool hasCandidates = edgeCandidates != null && edgeCandidates.Count > 0;
			eqUe nodeCandidates = this.context.a(node);
			// With no constraint data, or with a constraint whose vjIS() is true, one candidate is
			// made per allowed side. These carry the graph's end location only when VjIt() is
			// true.
			if ((constraint == null && !hasCandidates && nodeCandidates == null) || (constraint != null && constraint.vjIS()))
			{
				fhpl location = null;
				if (constraint != null && constraint.VjIt())
				{
					location = atSource ? this.graph.Fja2(edge) : this.graph.Wjab(edge);
				}
				foreach (int side in restriction.GetAllowedSides(atSource))
				{
					candidates.Add(aqvq.CreateCandidate(side, location));
				}
			}
			else if (constraint != null)
			{
				fhpl location = null;
				if (constraint.VjIt())
				{
					location = atSource ? this.graph.Fja2(edge) : this.graph.Wjab(edge);
				}
				// A fixed constraint yields exactly one candidate, on the constraint's own side,
				// whatever the restriction allows.
				candidates.Add(aqvq.CreateCandidate((int)(sbyte)constraint.BjIn(), location));
			}
			else if (hasCandidates)
			{
				foreach (int side in restriction.GetAllowedSides(atSource))
				{
					IIterator candidateCursor = mqf8.c<object>(edgeCandidates);
					while (candidateCursor.HasNext())
					{
						LllN candidate = (LllN)candidateCursor.Next();
						// A candidate with direction 255 is rebuilt on each allowed side, keeping
						// its coordinates when XjIk is set. Other candidates are kept only on
						// matching sides, so one candidate can be added once per side it matches.
						if (candidate.WjI7() == (lqzF)255)
						{
							if (candidate.XjIk)
							{
								candidates.Add(LllN.nllc(candidate.Qjx2(), candidate.VjIx(), (lqzF)side, 0.0));
							}
							else
							{
								candidates.Add(LllN.Cll7((lqzF)side));
							}
						}
						else if (this.MatchesSide(candidate, side))
						{
							candidates.Add(candidate);
						}
					}
				}
			}
			else
			{
				foreach (int side in restriction.GetAllowedSides(atSource))
				{
					IIterator entryCursor = nodeCandidates.PjL3;
					while (entryCursor.HasNext())
					{
						eqUe.zqUN entry = (eqUe.zqUN)entryCursor.Next();
						LllN candidate = entry.OjL9;
						if (candidate.WjI7() != (lqzF)255 && entry.djLR() >= node.EApx() && this.MatchesSide(candidate, side))
						{
							candidates.Add(candidate);
						}
					}
				}
				// The node-candidate branch throws when candidates.rr() is true after collection.
				if (candidates.rr())
				{
					throw new InvalidOperationException("Should not happen!");
				}
			}
			// An empty result leaves both context maps untouched for this end.
			if (candidates.Count > 0)
			{
				wqvj.HqBh candidateMap = atSource ? this.context.uqvB : this.context.sqvE;
				candidateMap.a(edge, candidates);
				wqvj.HqBh clearedMap = atSource ? this.context.tqv6 : this.context.kqvv;
				clearedMap.a(edge);
			}
		}

		/// <summary>
		/// Directions 16, 32, 64 and 128 are first resolved through context.b before the side test;
		/// other directions are tested directly.
		/// </summary>
		private bool MatchesSide(LllN candidate, int side)
		{
			int direction = (int)candidate.WjI7();
			if (direction == 16 || direction == 32 || direction == 64 || direction == 128)
			{
				return this.context.b(direction, false).WjIM((lqzF)side);
			}
			return candidate.WjIM((lqzF)side);
		}

		/// <summary>
		/// A null location gives a side-only candidate; otherwise the candidate is fixed at the
		/// location's X and Y with offset 0.0.
		/// </summary>
		private static LllN CreateCandidate(int side, fhpl location)
		{
			if (location == null)
			{
				return LllN.Cll7((lqzF)side);
			}
			return LllN.nllc(location.X, location.Y, (lqzF)side, 0.0);
		}

		/// <summary>
		/// Per-edge flags for the four sides at each end, all allowed at start. Index order 0 to 3
		/// holds sides 1, 4, 2 and 8, and the code treats indices i±1 mod 4 as neighbours.
		/// </summary>
		private sealed class PortSideRestriction
		{
			internal PortSideRestriction()
			{
				this.SourceSides = new bool[]
				{
					true,
					true,
					true,
					true
				};
				this.TargetSides = new bool[]
				{
					true,
					true,
					true,
					true
				};
			}

			/// <summary>
			/// Side values other than 1, 4, 2 and 8 are ignored.
			/// </summary>
			internal void Disallow(int side, bool atSource)
			{
				bool[] sides;
				if (atSource)
				{
					sides = this.SourceSides;
				}
				else
				{
					sides = this.TargetSides;
				}
				if (side == 1)
				{
					sides[0] = false;
					return;
				}
				if (side == 4)
				{
					sides[1] = false;
					return;
				}
				if (side == 2)
				{
					sides[2] = false;
					return;
				}
				if (side != 8)
				{
					return;
				}
				sides[3] = false;
			}

			/// <summary>
			/// Returns allowed side values in index order. For example, source flags
			/// {true,false,true,true} give [1,2,8].
			/// </summary>
			internal int[] GetAllowedSides(bool atSource)
			{
				bool[] sides;
				if (atSource)
				{
					sides = this.SourceSides;
				}
				else
				{
					sides = this.TargetSides;
				}
				int count = 0;
				for (int i = 0; i < sides.Length; i++)
				{
					if (sides[i])
					{
						count++;
					}
				}
				if (count == 0)
				{
					return new int[0];
				}
				int[] result = new int[count];
				int index = 0;
				for (int j = 0; j < sides.Length; j++)
				{
					if (sides[j])
					{
						switch (j)
						{
						case 0:
							result[index++] = 1;
							break;
						case 1:
							result[index++] = 4;
							break;
						case 2:
							result[index++] = 2;
							break;
						case 3:
							result[index++] = 8;
							break;
						}
					}
				}
				return result;
			}

			internal bool HasAllowedSide(bool atSource)
			{
				bool[] sides;
				if (atSource)
				{
					sides = this.SourceSides;
				}
				else
				{
					sides = this.TargetSides;
				}
				for (int i = 0; i < sides.Length; i++)
				{
					if (sides[i])
					{
						return true;
					}
				}
				return false;
			}

			/// <summary>
			/// Prefers a source side whose target neighbour (i+3)%4, then (i+1)%4, is allowed.
			/// Otherwise it takes the same side at both ends, and if neither exists it throws.
			/// Example: all source sides allowed and only target index 1 allowed gives source side
			/// 1 and target side 4.
			/// </summary>
			internal void ChooseSelfLoopSides()
			{
				int sourceIndex = -1;
				int targetIndex = -1;
				for (int i = 0; i < this.SourceSides.Length; i++)
				{
					if (this.SourceSides[i])
					{
						if (this.TargetSides[(i + 3) % 4])
						{
							sourceIndex = i;
							targetIndex = (i + 3) % 4;
							break;
						}
						if (this.TargetSides[(i + 1) % 4])
						{
							sourceIndex = i;
							targetIndex = (i + 1) % 4;
							break;
						}
					}
				}
				if (sourceIndex == -1)
				{
					for (int j = 0; j < this.SourceSides.Length; j++)
					{
						if (this.SourceSides[j] && this.TargetSides[j])
						{
							sourceIndex = (targetIndex = j);
							break;
						}
					}
				}
				if (sourceIndex == -1 || targetIndex == -1)
				{
					throw new InvalidOperationException("Did not find a valid self-loop port pair!");
				}
				for (int k = 0; k < this.SourceSides.Length; k++)
				{
					if (k != targetIndex)
					{
						this.TargetSides[k] = false;
					}
					if (k != sourceIndex)
					{
						this.SourceSides[k] = false;
					}
				}
			}

			/// <summary>
			/// A target side survives only if the source allows that same side or one of its two
			/// neighbours. For example, source allowing only index 0 keeps targets 3, 0 and 1.
			/// </summary>
			internal void KeepTargetSidesNearSource()
			{
				for (int i = 0; i < this.TargetSides.Length; i++)
				{
					if (this.TargetSides[i])
					{
						this.TargetSides[i] = (this.SourceSides[(i + 3) % 4] || this.SourceSides[i] || this.SourceSides[(i + 1) % 4]);
					}
				}
			}

			/// <summary>
			/// True when the given side or either neighbour is allowed at that end. Unknown side
			/// values throw.
			/// </summary>
			internal bool IsNearAllowedSide(int side, bool atSource)
			{
				bool[] sides;
				if (atSource)
				{
					sides = this.SourceSides;
				}
				else
				{
					sides = this.TargetSides;
				}
				switch (side)
				{
				case 1:
					return sides[3] || sides[0] || sides[1];
				case 2:
					return sides[1] || sides[2] || sides[3];
				case 4:
					return sides[0] || sides[1] || sides[2];
				case 8:
					return sides[2] || sides[3] || sides[0];
				default:
					throw new ArgumentException("Unknown direction for self-loop port restriction");
				}
			}

			internal readonly bool[] SourceSides;

			internal readonly bool[] TargetSides;
		}
	}
}
