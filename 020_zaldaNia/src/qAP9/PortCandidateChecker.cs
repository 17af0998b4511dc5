/*
 * Checks whether the ends of routed edges agree with the port candidates and port constraints held
 * in the graph's data providers, and flags the routing data when they don't. CheckPorts walks
 * every edge and evaluates both ends of each qualifying edge through IsEndValid and Evaluate.
 * Evaluate takes the direction of the first or last path segment and the end point, matches them
 * against the edge's candidates (or a candidate built from its port constraint), and then against
 * the node's candidate set. An accepted end whose candidate isn't fixed must also have its port
 * touch the node's bounds. Any provider may be null, and each getter then reports no data.
 */
using System;
using System.Collections.Generic;

namespace qAP9
{
    
    internal class PortCandidateChecker
	{
		/// <summary>
		/// Each provider is looked up once in the constructor and may be null, so every read below
		/// checks it first.
		/// </summary>
		private readonly IDataProvider nodePortCandidateSets;
		
		private readonly IDataProvider sourcePortCandidates;
		
		private readonly IDataProvider sourcePortConstraints;
		
		private readonly IDataProvider targetPortCandidates;
		
		private readonly IDataProvider targetPortConstraints;
		
		internal PortCandidateChecker(LqyC graph)
		{
			this.nodePortCandidateSets = graph.ijb7(eqUe.wqU2);
			this.sourcePortCandidates = graph.ijb7(LllN.dllK);
            this.sourcePortConstraints = graph.ijb7(zaldaNia.Algorithms.Ulh1.Wlhm);
            this.targetPortCandidates = graph.ijb7(LllN.sllC);
            this.targetPortConstraints = graph.ijb7(zaldaNia.Algorithms.Ulh1.Rlhp);
		}

		internal virtual void CheckPorts(LqyC graph, qAEz routingData)
		{
			fqJR cursor = graph.Cjbp();
			while (cursor.vj5N())
			{
				zaldaNia.Algorithms.Edge edge = cursor.SjnK;
				AAEX edgeInfo = routingData.PjMr(edge);
				// Only edges whose info passes b() and has ca() above zero are checked; the cursor
				// still advances past the others.
				if (edgeInfo.b() && edgeInfo.ca() > 0d)
				{
					mhpm path = graph.hja6(edge);
					bool sourceValid = this.IsEndValid(graph, edge, path, true);
					bool targetValid = this.IsEndValid(graph, edge, path, false);
					if (!sourceValid || !targetValid)
					{
						// Without kjMC the whole edge info is flagged with a(true); with it, only
						// the first segment (bad source) or the last segment (bad target) is
						// flagged, so one edge can have both flagged.
						if (!edgeInfo.kjMC())
						{
							edgeInfo.a(true);
						}
						else
						{
							qAEz.YAef[] segments = routingData.f(edge);
							if (!sourceValid)
							{
								segments[0].a();
							}
							if (!targetValid)
							{
								segments[segments.Length - 1].a();
							}
						}
					}
				}
				cursor.fj57();
			}
		}

		/// <summary>
		/// A rejected result always carries a null candidate, so HasFixedCandidate is only true
		/// when IsAccepted is and this returns the same as IsAccepted; unlike IsEndValid, it never
		/// checks the port against the node bounds.
		/// </summary>
		internal virtual bool IsEndAcceptable(zaldaNia.Algorithms.Edge edge, LqyC graph, mhpm path, bool atSource)
		{
			PortCandidateChecker.EvaluationResult result = this.Evaluate(edge, graph, path, atSource);
			return result.HasFixedCandidate || result.IsAccepted;
		}

		private PortCandidateChecker.EvaluationResult Evaluate(zaldaNia.Algorithms.Edge edge, LqyC graph, mhpm path, bool atSource)
		{
			fhpl point;
			if (atSource)
			{
				point = graph.Fja2(edge);
			}
			else
			{
				point = graph.Wjab(edge);
			}
			AA4F segment;
			if (atSource)
			{
				segment = path.chp0(0);
			}
			else
			{
				segment = path.chp0(path.Khp2() - 1);
			}
			// The source end passes (mjxT, djx6) and the target end passes them reversed.
			int direction;
			if (!atSource)
			{
				direction = GetDirection(segment.djx6, segment.mjxT);
			}
			else
			{
				direction = GetDirection(segment.mjxT, segment.djx6);
			}
			LllN candidate = null;
			ICollection<object> edgeCandidates = this.GetEdgeCandidates(edge, atSource, graph);
			// Edge candidates, when present, must yield a match or the end is rejected at once.
			if (edgeCandidates != null && !mqf8.b<object>(edgeCandidates))
			{
				candidate = FindCandidate(direction, edgeCandidates, point);
				if (candidate == null)
				{
					return new PortCandidateChecker.EvaluationResult(false, null);
				}
			}
			rAp6 node;
			if (atSource)
			{
				node = edge.Source;
			}
			else
			{
				node = edge.Target;
			}
			ICollection<object> nodeCandidates = this.GetNodeCandidates(node);
			// Node candidates are skipped when the edge match is fixed (XjIk); otherwise a node
			// match replaces the edge match, and a miss rejects the end.
			if (nodeCandidates != null && !mqf8.b<object>(nodeCandidates) && (candidate == null || !candidate.XjIk))
			{
				LllN nodeCandidate = FindCandidate(direction, nodeCandidates, point);
				if (nodeCandidate == null)
				{
					return new PortCandidateChecker.EvaluationResult(false, null);
				}
				candidate = nodeCandidate;
			}
			// The candidate is null here when neither edge nor node candidates were used, and the
			// end counts as accepted.
			return new PortCandidateChecker.EvaluationResult(true, candidate);
		}

		private bool IsEndValid(LqyC graph, zaldaNia.Algorithms.Edge edge, mhpm path, bool atSource)
		{
			PortCandidateChecker.EvaluationResult result = this.Evaluate(edge, graph, path, atSource);
			if (result.accepted)
			{
				if (result.HasFixedCandidate)
				{
					return true;
				}
				else
				{
                    return PortCandidateChecker.IsPortAtNode(edge, graph, atSource);
                }
			}
			return false;
		}

		/// <summary>
		/// This reads the port with ajbS/wjaN, which are not the points Evaluate matched with
		/// Fja2/Wjab.
		/// </summary>
		private static bool IsPortAtNode(zaldaNia.Algorithms.Edge edge, LqyC graph, bool atSource)
		{
			vAxE nodeBounds = graph.QjaU(atSource ? edge.Source : edge.Target);
			fhpl port = atSource ? graph.ajbS(edge) : graph.wjaN(edge);
			return PortCandidateChecker.IntersectsPoint(nodeBounds, port);
		}

        internal static bool IntersectsPoint(vAxE bounds, fhpl point)
        {
            // The point becomes a 1.02 by 1.02 box centred on it, the same 0.51 tolerance used
            // elsewhere; (10,5) gives a box from (9.49,4.49) to (10.51,5.51).
            vAxE pointBox = new vAxE(point.X - 0.51, point.Y - 0.51, 1.02, 1.02);
            return vAxE.jAx2(bounds, pointBox);
        }

        private ICollection<object> GetEdgeCandidates(zaldaNia.Algorithms.Edge edge, bool atSource, LqyC graph)
		{
			// A port constraint takes precedence over any candidate collection stored for the
			// edge.
			Jlly constraint = this.GetPortConstraint(edge, atSource);
			ICollection<object> result;
			if (constraint == null)
			{
				if (atSource)
				{
					if (this.sourcePortCandidates != null)
					{
						result = mqfE.b(this.sourcePortCandidates.Get(edge));
                        return result;
                    }
                    return null;
                }
                if (this.targetPortCandidates != null)
                {
                    result = mqfE.b(this.targetPortCandidates.Get(edge));
                    return result;
                }
                return null;
			}
            result = PortCandidateChecker.CreateCandidateList(constraint, atSource ? graph.Fja2(edge) : graph.Wjab(edge));
            return result;
        }

		private Jlly GetPortConstraint(zaldaNia.Algorithms.Edge edge, bool atSource)
		{
			if (atSource)
			{
                if (this.sourcePortConstraints != null)
                {
                    // A stored value that is not a Jlly makes this cast throw; a null value stays
                    // null.
                    return (Jlly)sourcePortConstraints.Get(edge);
                }
			    return null;
            }
            else
            {
                if (this.targetPortConstraints != null)
                {
                    return (Jlly)targetPortConstraints.Get(edge);
                }
                return null;
            }
        }

        private static ICollection<object> CreateCandidateList(Jlly constraint, fhpl point)
        {
            return new Lqf3
            {
                PortCandidateChecker.CreateCandidate(constraint, point)
            };
        }

        private static LllN CreateCandidate(Jlly constraint, fhpl point)
        {
            LllN candidate = LllN.Olld(constraint);
            // When VjIt holds, the candidate is rebuilt at the end point's coordinates, keeping
            // the WjI7 value of the first candidate.
            if (constraint.VjIt())
            {
                candidate = LllN.nllc(point.X, point.Y, candidate.WjI7(), 0.0);
            }
            return candidate;
        }

		private ICollection<object> GetNodeCandidates(rAp6 node)
		{
            if (this.nodePortCandidateSets != null)
            {
                eqUe candidateSet = (eqUe)this.nodePortCandidateSets.Get(node);
                if (candidateSet != null)
                {
                    return new qqOh(candidateSet.PjL3);
                }
            }
            return null;
        }

		private static bool MatchesPosition(fhpl point, LllN candidate)
		{
			bool result;
			// Only candidates with XjIk set carry a position to compare, and both coordinates must
			// lie within 0.51; all other candidates match any point.
			if (candidate.XjIk)
			{
				if (Math.Abs(point.X - candidate.Qjx2()) < 0.51)
				{
					result = (Math.Abs(point.Y - candidate.VjIx()) < 0.51);
					return result;
				}
				result = false;
				return result;
			}
			result = true;
			return result;
		}

		/// <summary>
		/// X is tested before Y, so a diagonal step gets its X direction: from (0,0) to (10,3)
		/// yields 4.
		/// </summary>
		private static int GetDirection(fhpl from, fhpl to)
		{
			if (from.X + 0.51 < to.X)
			{
				return 4;
			}
			if (from.X > to.X + 0.51)
			{
				return 8;
			}
			if (from.Y + 0.51 < to.Y)
			{
				return 2;
			}
			if (from.Y > to.Y + 0.51)
			{
				return 1;
			}
			// 255 is returned when both offsets are within 0.51, and it has all four low bits set,
			// so any candidate with a direction bit passes the mask in FindCandidate.
			return 255;
		}

		private static LllN FindCandidate(int direction, ICollection<object> candidates, fhpl point)
		{
			IIterator cursor = mqf8.c<object>(candidates);
			while (cursor.HasNext())
			{
				object current = cursor.Next();
				LllN candidate;
				// Elements are either eqUe.zqUN wrappers, whose OjL9 is used, or LllN; any other
				// type makes the cast throw.
				if (!(current is eqUe.zqUN))
				{
					candidate = (LllN)current;
				}
				else
				{
					candidate = ((eqUe.zqUN)current).OjL9;
				}
				// The first candidate in iteration order wins. With WjI7 = 6 and direction 4, 6 &
				// 0xF & 4 = 4, which is nonzero, so the position check decides.
				if (((int)candidate.WjI7() & 0xF & direction) != 0 && PortCandidateChecker.MatchesPosition(point, candidate))
				{
					return candidate;
				}
			}
			return null;
		}

		/// <summary>
		/// Carries whether an end passed Evaluate and the candidate that matched it, which is null
		/// on rejection.
		/// </summary>
		private class EvaluationResult
		{
			internal readonly bool accepted;

			private readonly LllN candidate;

			internal EvaluationResult(bool accepted, LllN candidate)
			{
				this.accepted = accepted;
				this.candidate = candidate;
			}

			public virtual bool IsAccepted
			{
				get { return this.accepted; }
			}

			public virtual bool HasFixedCandidate
			{
				get { return candidate != null && candidate.XjIk; }
			}
		}
	}
}
