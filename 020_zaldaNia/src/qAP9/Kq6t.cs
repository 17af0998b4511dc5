/*
 * Runs the layout held in fjMc while the graph carries per-edge source and target port candidates
 * under Ulh1.Wlhm and Ulh1.Rlhp. When neither original-edge provider is registered, it just
 * delegates. Otherwise it installs fresh maps under both keys and fills them for every edge. Each
 * value comes from the previously registered provider, or else from the edge's single original
 * edge. After fjMc runs, it puts the earlier providers back or removes the keys.
 */
using System.Collections.Generic;
using YEdge = zaldaNia.Algorithms.Edge;

namespace qAP9
{
	/// <summary>
	/// Layout stage that derives the source and target port positions of edges from the bends of their original edges
	/// and then runs the core layout.
	/// <p>
	/// Port positions that are already provided for an edge are kept.
	/// </p>
	/// </summary>
	internal class Kq6t : nAvr
	{
		/// <summary>
		/// Orientation used when reading the original bend lists; it keeps its previous value,
		/// initially 0, when fjMc is not a bAT6.
		/// </summary>
		private sbyte layoutOrientation;
		
		public Kq6t() : base(null)
		{
		}
		
		public override void ApplyLayout(LqyC graph)
		{
			if (fjMc is bAT6)
			{
				layoutOrientation = (sbyte) ((bAT6)fjMc).ojiL();
			}

			IDataProvider originalSourceEdges = graph.ijb7(LllN.dllK);
			IDataProvider originalTargetEdges = graph.ijb7(LllN.sllC);
			
			// With no original-edge information there is nothing to derive, so the graph goes to
			// fjMc unchanged.
			if (originalSourceEdges == null && originalTargetEdges == null)
			{
				fjMc.ApplyLayout(graph);
				return;
			}

			// The previous providers are kept so their values take priority, and so they can be
			// registered again after layout.
			IDataProvider oldSourcePortCandidates = graph.ijb7(Ulh1.Wlhm);
			IDataProvider oldTargetPortCandidates = graph.ijb7(Ulh1.Rlhp);
			XqXT srcPointsMapper = graph.Cjb0();
			graph.ujeh(Ulh1.Wlhm, srcPointsMapper);
			XqXT tgtPointsMapper = graph.Cjb0();
			graph.ujeh(Ulh1.Rlhp, tgtPointsMapper);

			for (fqJR it = graph.Cjbp(); it.vj5N(); it.fj57())
			{
				YEdge edge = it.SjnK;
				srcPointsMapper.Set(edge, GetPortCandidate(edge, true, oldSourcePortCandidates, oldTargetPortCandidates, originalSourceEdges, originalTargetEdges, graph));
				tgtPointsMapper.Set(edge, GetPortCandidate(edge, false, oldSourcePortCandidates, oldTargetPortCandidates, originalSourceEdges, originalTargetEdges, graph));
			}

			fjMc.ApplyLayout(graph);

			// Re-registering after layout leaves the keys as they were before; a key that had no
			// provider is removed instead of keeping the temporary map.
			if (oldSourcePortCandidates != null)
			{
				graph.ujeh(Ulh1.Wlhm, oldSourcePortCandidates);
			}
			else
			{
				graph.Ijbk(Ulh1.Wlhm);
			}
			graph.Fjbv(srcPointsMapper);
			if (oldTargetPortCandidates != null)
			{
				graph.ujeh(Ulh1.Rlhp, oldTargetPortCandidates);
			}
			else
			{
				graph.Ijbk(Ulh1.Rlhp);
			}
			graph.Fjbv(tgtPointsMapper);
		}
		
		/// <returns> the existing value for the edge, or the value derived from its single original edge </returns>
		private Jlly GetPortCandidate(YEdge edge, bool source, IDataProvider sourcePortCandidates, IDataProvider targetPortCandidates, IDataProvider originalSourceEdges, IDataProvider originalTargetEdges, LqyC graph)
		{
			Jlly result = null;
			if (source)
			{
				if (sourcePortCandidates != null)
				{
					result = (Jlly) sourcePortCandidates.Get(edge);
				}
			}
			else if (targetPortCandidates != null)
			{
				result = (Jlly) targetPortCandidates.Get(edge);
			}
			// Derivation only runs when no candidate exists yet, so values that are already
			// provided win.
			if (result == null)
			{
				if (source)
				{
					if (originalSourceEdges != null)
					{
						ICollection<object> origEdges = mqfE.b(originalSourceEdges.Get(edge));
						// Only an edge that maps to exactly one original edge is handled; with
						// none, or with two, the result stays null and no point is written.
						if (origEdges != null && origEdges.Count == 1)
						{
							LllN originalBendList = (LllN) mqf8.c(origEdges).Next();
							// When XjIk holds, the edge's source point is also set from hjIJ and
							// mjIK for the current orientation; the YjI5 candidate is returned in
							// either case.
							if (originalBendList.XjIk)
							{
								double srcSourceX = originalBendList.hjIJ((YqQ4) layoutOrientation);
								double srcSourceY = originalBendList.mjIK((YqQ4) layoutOrientation);
								
								graph.sjai(edge, new fhpl(srcSourceX, srcSourceY));
							}
							result = originalBendList.YjI5((YqQ4) layoutOrientation);
						}
					}
				}
				else
				{
					if (originalTargetEdges != null)
					{
						ICollection<object> origEdges = mqfE.b(originalTargetEdges.Get(edge));
						if (origEdges != null && origEdges.Count == 1)
						{
							LllN originalBendList = (LllN) mqf8.c(origEdges).Next();
							// Mirrors the source branch, except that the point is written with
							// PjaM.
							if (originalBendList.XjIk)
							{
								double srcTargetX = originalBendList.hjIJ((YqQ4) layoutOrientation);
								double srcTargetY = originalBendList.mjIK((YqQ4) layoutOrientation);
								
								graph.PjaM(edge, new fhpl(srcTargetX, srcTargetY));
							}
							result = originalBendList.YjI5((YqQ4) layoutOrientation);
						}
					}
				}
			}
			return result;
		}
	}
}
