/*
 * Reads per-edge port candidates for one end of an edge from a graph data provider and reshapes
 * candidate collections before routing. SeparateSelfLoopSides cuts both ends down to one candidate
 * and splits any side they share, converting between a four-bit side mask and a four-slot array,
 * while AddPortConstraintCandidate appends a candidate built from the edge's Jlly constraint.
 */
using System.Collections;
using System.Collections.Generic;
using zaldaNia.Algorithms;

namespace qAP9
{
	internal static class PortCandidateUtil
	{
		public static IEnumerable GetPortCandidates(Graph graph, Edge edge, bool source)
		{
			// The source end reads the provider registered under LllN.dllK and the target end the
			// one under LllN.sllC; a missing provider yields null rather than an empty sequence.
			object collection = (!source) ? LllN.sllC : LllN.dllK;
			IDataProvider iamr = graph.ijb7(collection);
			return (iamr != null) ? (IEnumerable)iamr.Get(edge) : null;
		}

		public static ICollection<object> GetPortCandidateCollection(Graph graph, Edge edge, bool source)
		{
			object collection = (!source) ? LllN.sllC : LllN.dllK;
			IDataProvider iamr = graph.ijb7(collection);
			if (iamr != null)
			{
				IEnumerable candidates = mqfE.a(iamr.Get(edge));
				if (candidates != null)
				{
					return new Lqf3(candidates);
				}
			}
			return null;
		}

		public static void SeparateSelfLoopSides(LqyC graph, Edge edge, ICollection<object> sourceCandidates, ICollection<object> targetCandidates)
		{
			// Only edges for which gAy7() is true are changed; other edges leave both collections
			// as they were.
			if (!edge.gAy7())
			{
				return;
			}

			if (sourceCandidates == null)
			{
				sourceCandidates = new Lqf3(1);
			}
			// Only the first candidate is used; an empty collection falls back to a candidate
			// built from lqzF.Any.
			LllN source = !mqf8.b<object>(sourceCandidates)
				? (LllN)mqf8.c<object>(sourceCandidates).Next()
				: LllN.Cll7(lqzF.Any);

			if (targetCandidates == null)
			{
				targetCandidates = new Lqf3(1);
			}
			LllN target = !mqf8.b<object>(targetCandidates)
				? (LllN)mqf8.c<object>(targetCandidates).Next()
				: LllN.Cll7(lqzF.Any);

			if (SharesSide(source, target))
			{
				bool[] sourceSides = ToSideArray((int)source.WjI7());
				bool[] targetSides = ToSideArray((int)target.WjI7());
				// The end with fewer allowed sides keeps the shared ones, with source winning a
				// tie, and the other end loses them. If that leaves it none, it takes the slot
				// after the keeper's first side in array order, which the keeper gives up.
				// Example: both masks 1 give source slot 0 and an empty target, so target gets
				// slot 1, mask 4.
				if (CountSides(sourceSides) <= CountSides(targetSides))
				{
					for (int i = 0; i < sourceSides.Length; i++)
					{
						if (sourceSides[i] && targetSides[i])
						{
							targetSides[i] = false;
						}
					}

					if (CountSides(targetSides) == 0)
					{
						for (int i = 0; i < sourceSides.Length; i++)
						{
							if (sourceSides[i])
							{
								int next = (i + 1) % sourceSides.Length;
								targetSides[next] = true;
								sourceSides[next] = false;
								break;
							}
						}
					}
				}
				else
				{
					for (int i = 0; i < targetSides.Length; i++)
					{
						if (sourceSides[i] && targetSides[i])
						{
							sourceSides[i] = false;
						}
					}

					if (CountSides(sourceSides) == 0)
					{
						for (int i = 0; i < targetSides.Length; i++)
						{
							if (targetSides[i])
							{
								// This mirrors the source case: the source takes the slot before
								// the target's first side, wrapping from slot 0 to slot 3.
								int previous = (targetSides.Length + i - 1) % targetSides.Length;
								sourceSides[previous] = true;
								targetSides[previous] = false;
								break;
							}
						}
					}
				}

				source = WithSides(source, ToSideMask(sourceSides));
				target = WithSides(target, ToSideMask(targetSides));
			}

			// Both collections end up holding exactly the one chosen candidate, even when no side
			// was shared.
			sourceCandidates.Clear();
			sourceCandidates.Add(source);
			targetCandidates.Clear();
			targetCandidates.Add(target);
		}

		/// <summary>
		/// Slots 0 to 3 map to bits 1, 4, 2 and 8, and ToSideArray is the exact inverse, so a round
		/// trip keeps the mask.
		/// </summary>
		private static int ToSideMask(bool[] sides)
		{
			int num = 0;
			if (sides[0])
			{
				num |= 1;
			}

			if (sides[1])
			{
				num |= 4;
			}

			if (sides[2])
			{
				num |= 2;
			}

			if (sides[3])
			{
				num |= 8;
			}

			return num;
		}

		private static bool[] ToSideArray(int mask)
		{
			bool[] array = new bool[4];
			if ((mask & 1) != 0)
			{
				array[0] = true;
			}

			if ((mask & 2) != 0)
			{
				array[2] = true;
			}

			if ((mask & 4) != 0)
			{
				array[1] = true;
			}

			if ((mask & 8) != 0)
			{
				array[3] = true;
			}

			return array;
		}

		private static int CountSides(bool[] sides)
		{
			int num = 0;
			for (int i = 0; i < sides.Length; i++)
			{
				if (sides[i])
				{
					num++;
				}
			}

			return num;
		}

		private static bool SharesSide(LllN first, LllN second)
		{
			if (first.WjIM(lqzF.North) && second.WjIM(lqzF.North))
			{
				return true;
			}
			if (first.WjIM(lqzF.South) && second.WjIM(lqzF.South))
			{
				return true;
			}
			if (first.WjIM(lqzF.East) && second.WjIM(lqzF.East))
			{
				return true;
			}
			if (first.WjIM(lqzF.West))
			{
				return second.WjIM(lqzF.West);
			}
			return false;
		}

		private static LllN WithSides(LllN candidate, int sides)
		{
			// Candidates with XjIk set also keep their Qjx2() and VjIx() values; both kinds keep
			// EjIW().
			return (!candidate.XjIk) ? LllN.wllk((lqzF)sides, candidate.EjIW()) : LllN.nllc(candidate.Qjx2(), candidate.VjIx(), (lqzF)sides, candidate.EjIW());
		}

		public static ICollection<object> AddPortConstraintCandidate(LqyC graph, Edge edge, ICollection<object> candidates, bool source)
		{
			Jlly constraint;
			fhpl point;
			if (source)
			{
				constraint = Jlly.zllz(graph, edge);
				point = graph.Pj2h(edge).SourcePoint;
			}
			else
			{
				constraint = Jlly.QlhH(graph, edge);
				point = graph.Pj2h(edge).TargetPoint;
			}

			if (constraint == null)
			{
				return candidates;
			}

			LllN candidate = LllN.Olld(constraint);
			if (constraint.VjIt())
			{
				// When VjIt() holds, the candidate is rebuilt at the edge's current source or
				// target point, keeping only its sides.
				candidate = LllN.nllc(point.rhp3, point.LhpO, candidate.WjI7(), 0d);
			}

			// Callers must use the returned collection, since a new one is created when none was
			// passed.
			if (candidates == null)
			{
				candidates = new Lqf3(1);
			}
			candidates.Add(candidate);
			return candidates;
		}
	}
}
