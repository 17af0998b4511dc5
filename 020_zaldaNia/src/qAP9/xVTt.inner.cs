/*
 * Helper types for the layout. EdgeSplit sorts the edges leaving a node in one direction by
 * whether their bends turn consistently, which drives bend splitting in Oj5u. SubtreeSizeComparer
 * and RealEdgePredicate serve tree orientation. Segment and SegmentPair carry the positions and
 * angle slack used when Ijoi shifts angles along a face, and BendStringPredicate selects edges
 * that have bends.
 */
namespace qAP9
{
	using System;
	using System.Collections.Generic;
	using Edge = zaldaNia.Algorithms.Edge;

	internal partial class xVTt
	{
		private class EdgeSplit
		{
			internal readonly Phhn Matching;

			internal readonly Phhn Others;

			internal readonly Edge UnsplitEdge;

			private EdgeSplit(Phhn matching, Phhn others, Edge unsplitEdge)
			{
				Matching = matching;
				Others = others;
				UnsplitEdge = unsplitEdge;
			}

			/// <summary>
			/// Considers only edges leaving node in the given direction. An edge to an sj2T target
			/// is matched by whether it turns consistently into the edge after its reverse. The
			/// single edge with a one-character bend string becomes UnsplitEdge, and the rest are
			/// sorted by whether their first two bends form a turn.
			/// </summary>
			internal static EdgeSplit Create(rAp6 node, VVeD direction, mV0i representation)
			{
				Edge unsplitEdge = null;
				Phhn matching = new Phhn();
				Phhn others = new Phhn();
				eVYW dual = representation.b();

				for (fqJR edges = node.BApE(null); edges.vj5N(); edges.fj57())
				{
					Edge edge = edges.SjnK;
					if (!representation.Kj26(edge).b(direction))
					{
						continue;
					}

					string text = representation.BjeZ(edge);
					if (representation.sj2T(edge.Target))
					{
						Edge reverse = dual.n(edge);
						if (IsConsistentTurn(edge, dual.p(reverse), representation))
						{
							matching.Add(edge);
						}
						else
						{
							others.Add(edge);
						}
					}
					else if (text.Length == 1)
					{
						if (unsplitEdge != null)
						{
							// More than one unsplit edge in a direction throws.
							throw new InvalidOperationException();
						}
						unsplitEdge = edge;
					}
					else if (IsTurn(text))
					{
						matching.Add(edge);
					}
					else
					{
						others.Add(edge);
					}
				}

				return new EdgeSplit(matching, others, unsplitEdge);
			}

			/// <summary>
			/// Throws unless the target passes sj2T, the bend string has exactly one character and
			/// next starts where edge ends.
			/// </summary>
			private static bool IsConsistentTurn(Edge edge, Edge next, mV0i representation)
			{
				if (!representation.sj2T(edge.Target))
				{
					throw new InvalidOperationException();
				}

				if (representation.BjeZ(edge).Length != 1)
				{
					throw new InvalidOperationException();
				}

				if (edge.Target != next.Source)
				{
					throw new InvalidOperationException();
				}

				return IsTurn(representation.Kj26(edge), representation.Kj26(next));
			}

			private static bool IsTurn(string bends)
			{
				if (bends.Length < 2)
				{
					// At least two bend characters are required.
					throw new InvalidOperationException();
				}

				return IsTurn(VVeD.a(bends[0]), VVeD.a(bends[1]));
			}

			/// <summary>
			/// Fixed pairs: rVe8 then SVew, QVef then pVeI, SVew then QVef, and any other first
			/// direction then rVe8.
			/// </summary>
			private static bool IsTurn(VVeD first, VVeD second)
			{
				if (VVeD.rVe8.b(first))
				{
					return VVeD.SVew.b(second);
				}

				if (VVeD.QVef.b(first))
				{
					return VVeD.pVeI.b(second);
				}

				if (VVeD.SVew.b(first))
				{
					return VVeD.QVef.b(second);
				}

				return VVeD.rVe8.b(second);
			}
		}

		private sealed class SubtreeSizeComparer : IComparer<object>
		{
			private readonly NqCc subtreeSizes;

			public SubtreeSizeComparer(NqCc subtreeSizes)
			{
				this.subtreeSizes = subtreeSizes;
			}

			/// <summary>
			/// Descending by target subtree size. Example: sizes 3 for x and 5 for y give 2, so y
			/// sorts before x.
			/// </summary>
			public int Compare(object x, object y)
			{
				Edge edge = (Edge)x;
				Edge edge2 = (Edge)y;
				return subtreeSizes.GetInt(edge2.Target) - subtreeSizes.GetInt(edge.Target);
			}
		}

		private sealed class RealEdgePredicate : DataProviderBase
		{
			private readonly eVYW dual;

			public RealEdgePredicate(eVYW dual)
			{
				this.dual = dual;
			}

			/// <summary>
			/// Accepts edges for which Sj52 is false and rejects anything that is not an Edge.
			/// </summary>
			public override bool GetBool(object item)
			{
				return item is Edge && !dual.Sj52((Edge)item);
			}
		}

		private class SegmentPair
		{
			internal readonly Segment First;

			internal readonly Segment Second;

			internal SegmentPair(Segment first, Segment second)
			{
				First = first;
				Second = second;
			}
		}

		/// <summary>
		/// One side of a face edge at a turn position. LeftSlack and RightSlack are the angle
		/// values at its two ends minus one, which is how much angle that end can give up.
		/// </summary>
		private class Segment
		{
			internal readonly Edge FaceEdge;

			internal int Position;

			internal int LeftSlack;

			internal int RightSlack;

			internal readonly int Index;

			private readonly bool forward;

			private readonly mV0i representation;

			internal Segment(Edge faceEdge, int position, int index, mV0i representation, bool forward)
			{
				FaceEdge = faceEdge;
				Position = position;
				Index = index;
				this.representation = representation;
				this.forward = forward;
				Update();
			}

			/// <summary>
			/// Needs two different edges and opposite slack, either first left with second right or
			/// first right with second left.
			/// </summary>
			internal static bool CanExchange(Segment first, Segment second)
			{
				if (first.FaceEdge == second.FaceEdge)
				{
					return false;
				}

				if (first.LeftSlack <= 0 || second.RightSlack <= 0)
				{
					if (first.RightSlack > 0)
					{
						return second.LeftSlack > 0;
					}

					return false;
				}

				return true;
			}

			internal virtual bool IsForward()
			{
				return forward;
			}

			/// <summary>
			/// Must be called again after angles change. Backward segments read the reverse edge's
			/// angles with left and right swapped. Example: angles 3 and 1 give slacks 2 and 0.
			/// </summary>
			internal virtual void Update()
			{
				if (IsForward())
				{
					int angle = representation.Vjew(FaceEdge);
					Edge edge = representation.b().p(FaceEdge);
					int nextAngle = representation.Vjew(edge);
					LeftSlack = angle - 1;
					RightSlack = nextAngle - 1;
				}
				else
				{
					Edge edge2 = representation.b().n(FaceEdge);
					int angle2 = representation.Vjew(edge2);
					Edge edge3 = representation.b().p(edge2);
					int nextAngle2 = representation.Vjew(edge3);
					RightSlack = angle2 - 1;
					LeftSlack = nextAngle2 - 1;
				}
			}
		}

		private class BendStringPredicate : DataProviderBase
		{
			private readonly XqXT bends;

			internal BendStringPredicate(XqXT bends)
			{
				this.bends = bends;
			}

			/// <summary>
			/// True only for a string value that is not empty.
			/// </summary>
			public override bool GetBool(object item)
			{
				object obj = bends.Get(item);
				return obj is string && ((string)obj).Length > 0;
			}
		}
	}
}
