using zaldaNia.Algorithms;
using zaldaNia.Geometry;
using zaldaNia.Layout.Router.Polyline;

namespace qAP9 {

	/// <summary>
	/// Collects the port candidates of each edge and fixes the source or target port of the edge's path request
	/// when exactly one fixed candidate outside the node is available.
	/// </summary>
	internal class UACt : uAKT {

		public override void ijNa(QlNU context, Plic factory) {
			base.ijNa(context, factory);
			LqyC graph = context.XjKM;
			eAsJ owner = context.Hjkq();
			IDataProvider candidateMap = graph.ijb7(eqUe.wqU2);
			if (!owner.Vjew() && candidateMap == null && !owner.f()) {
				return;
			}
			for (fqJR cursor = graph.Cjbp(); cursor.vj5N(); cursor.fj57()) {
				zaldaNia.Algorithms.Edge edge = cursor.SjnK;
				rAp6 source = edge.Source;
				rAp6 target = edge.Target;
				Lqf3 sourceCandidates = new Lqf3();
				Lqf3 targetCandidates = new Lqf3();
				if (HasPortConstraints(graph, edge)) {
					Jlly sourceInfo = owner.b(edge, true);
					if (sourceInfo != null) {
						sourceCandidates.Add(CreateCandidate(sourceInfo, graph, edge, true));
					}
					Jlly targetInfo = owner.b(edge, false);
					if (targetInfo != null) {
						targetCandidates.Add(CreateCandidate(targetInfo, graph, edge, false));
					}
				} else if (HasCandidates(owner, edge)) {
					System.Collections.Generic.ICollection<object> sourceList = owner.a(edge, true);
					if (sourceList != null && !mqf8.b<object>(sourceList)) {
						sourceCandidates.ro(sourceList);
					}
					System.Collections.Generic.ICollection<object> targetList = owner.a(edge, false);
					if (targetList != null && !mqf8.b<object>(targetList)) {
						targetCandidates.ro(targetList);
					}
				} else if (HasMappedCandidates(edge, candidateMap)) {
					eqUe sourceEntry = (eqUe) candidateMap.Get(source);
					if (sourceEntry != null) {
						IIterator iterator = sourceEntry.PjL3;
						while (iterator.HasNext()) {
							sourceCandidates.Add(((eqUe.zqUN) iterator.Next()).OjL9);
						}
					}
					eqUe targetEntry = (eqUe) candidateMap.Get(target);
					if (targetEntry != null) {
						IIterator iterator = targetEntry.PjL3;
						while (iterator.HasNext()) {
							targetCandidates.Add(((eqUe.zqUN) iterator.Next()).OjL9);
						}
					}
				}

				double portDistance = owner.b(edge).xj7x.GetMinimumEdgeToEdgeDistancePenalty();
				// check whether a source port can be fixed
				YlMA sourcePort = CreateSinglePort(graph, source, sourceCandidates, portDistance);
				if (sourcePort != null && !owner.Kj26(edge) && ExceedsThresholds(owner, edge)) {
					var request = owner.a(edge, factory);
					iACM first = request.c();
					if (first.ljkR()) {
						first.Oj7f(sourcePort);
						request.Oj7f(sourcePort);
						Lqf3 fixedCandidates = new Lqf3(1);
						LllN candidate = (LllN) sourceCandidates.get_Item(0);
						fixedCandidates.Add(LllN.nllc(0, 0, candidate.WjI7(), candidate.EjIW()));
						request.Jj7t(fixedCandidates);
					}
				}
				// check whether a target port can be fixed
				YlMA targetPort = CreateSinglePort(graph, target, targetCandidates, portDistance);
				if (targetPort != null && !owner.Kj26(edge) && ExceedsThresholds(owner, edge)) {
					var request = owner.a(edge, factory);
					iACM last = request.d();
					if (last.FjkG()) {
						last.Nj7w(targetPort);
						request.Nj7w(targetPort);
						Lqf3 fixedCandidates = new Lqf3(1);
						LllN candidate = (LllN) targetCandidates.get_Item(0);
						fixedCandidates.Add(LllN.nllc(0, 0, candidate.WjI7(), candidate.EjIW()));
						request.Nj7L(fixedCandidates);
					}
				}
			}
		}

		/// <summary> Creates a port for each fixed candidate that does not lie inside the node.
		/// 
		/// </summary>
		/// <param name="graph">expansion context
		/// </param>
		/// <param name="node">the node
		/// </param>
		/// <param name="candidates">the candidates to check
		/// </param>
		/// <param name="distance">distance applied to each created port
		/// </param>
		/// <returns> the created port if exactly one was created, otherwise null.
		/// </returns>
		private YlMA CreateSinglePort(LqyC graph, rAp6 node, Lqf3 candidates, double distance) {
			Plic factory = this.DjNf();
			YlMA result = null;
			bool found = false;
			for (int i = 0; i < candidates.get_Count(); i++) {
				LllN candidate = (LllN) candidates.get_Item(i);
				if (candidate.XjIk && a(graph, node, candidate)) {
					fhpl location = GetCandidateLocation(graph, node, candidate);
					vAxE bounds = new vAxE(location.X - 0.5, location.Y - 0.5, 1, 1);
					YlMA port = factory.uYlP(bounds, new PortTag());
					port.HYlB(distance);

					if (found) {
						result = null;
					} else {
						result = port;
					}
					found = true;
				}
			}
			return result;
		}

		/// <summary>
		/// Checks whether the edge has port constraints in the expansion context.
		/// </summary>
		private bool HasPortConstraints(LqyC graph, zaldaNia.Algorithms.Edge edge) {
			return Jlly.zllS(graph, edge);
		}

		/// <summary>
		/// Checks whether the owner provides a non-empty source or target candidate collection for the edge.
		/// </summary>
		private bool HasCandidates(eAsJ owner, zaldaNia.Algorithms.Edge edge) {
			System.Collections.Generic.ICollection<object> sourceList = owner.a(edge, true);
			System.Collections.Generic.ICollection<object> targetList = owner.a(edge, false);
			if (sourceList != null && !mqf8.b<object>(sourceList)) {
				return true;
			} else if (targetList != null) {
				return !mqf8.b<object>(targetList);
			} else {
				return false;
			}
		}

		/// <summary>
		/// Checks whether the given map holds an entry for the source or the target of the edge.
		/// </summary>
		/// <param name="edge">the edge
		/// </param>
		/// <param name="candidateMap">the map
		/// </param>
		private bool HasMappedCandidates(zaldaNia.Algorithms.Edge edge, IDataProvider candidateMap) {
			if (candidateMap != null) {
				if (candidateMap.Get(edge.Source) != null) {
					return true;
				} else
					return candidateMap.Get(edge.Target) != null;
			}
			return false;
		}

		private static fhpl GetCandidateLocation(LqyC graph, rAp6 node, LllN candidate) {
			fhpl center = graph.JjK9(node);
			double x = center.X + candidate.Qjx2();
			double y = center.Y + candidate.VjIx();
			return new fhpl(x, y);
		}

		internal static bool a(vAxE bounds, LllN candidate) {
			// the size "offset" is done to include rectangles with width/height 0
			vAxE enlarged = new vAxE(bounds.X - 1E-06, bounds.Y - 1E-06, bounds.Width + 2E-06, bounds.Height + 2E-06);
			fhpl center = new fhpl(bounds.X + bounds.Width / 2, bounds.Y + bounds.Height / 2);
			return IsOutsideCore(enlarged, center, candidate);
		}

		internal static bool a(LqyC graph, rAp6 node, LllN candidate) {
			// get the node's bounds
			eAYX layout = graph.yj2l(node);
			vAxE enlarged = new vAxE(layout.X - 1E-06, layout.Y - 1E-06, layout.Aj2A + 2E-06, layout.Vj2V + 2E-06);
			fhpl center = graph.JjK9(node);
			return IsOutsideCore(enlarged, center, candidate);
		}

		private static bool IsOutsideCore(vAxE bounds, fhpl center, LllN candidate) {
			fhpl location = new fhpl(center.X + candidate.Qjx2(), center.Y + candidate.VjIx());
			// the new port position must not lie inside the bounds
			return !vAxE.fAxe(bounds.X, bounds.Y, bounds.Width, bounds.Height, location.X, location.Y, true);
		}

		/// <summary> Creates a candidate from the given port constraint information.
		/// 
		/// </summary>
		/// <param name="info">the source or target constraint information
		/// </param>
		/// <param name="graph">the expansion context
		/// </param>
		/// <param name="edge">the edge
		/// </param>
		/// <param name="atSource">whether the source end is meant
		/// </param>
		private static LllN CreateCandidate(Jlly info, LqyC graph, zaldaNia.Algorithms.Edge edge, bool atSource) {
			int direction;
			if (info.vjIS()) {
				direction = (int) lqzF.Any;
			} else {
				direction = (sbyte) info.BjIn();
			}
			if (info.VjIt()) {
				fhpl location = atSource ? graph.Fja2(edge) : graph.Wjab(edge);
				return LllN.nllc(location.X, location.Y, (lqzF) direction, 0);
			}
			return LllN.Cll7((lqzF) direction);
		}

		/// <summary>
		/// Checks whether the configured value of the edge exceeds all relevant thresholds of its configuration.
		/// </summary>
		/// <param name="owner">the owner
		/// </param>
		/// <param name="edge">the edge
		/// </param>
		private static bool ExceedsThresholds(eAsJ owner, zaldaNia.Algorithms.Edge edge) {
			PenaltySettings config = owner.b(edge).xj7x;
			double value = config.GetPortViolationPenalty();
			return value > 10 && value > config.GetBendPenalty() * 5 && value > config.GetMinimumGroupNodeToEdgeDistancePenalty() && value > config.GetMinimumNodeToEdgeDistancePenalty() && value > config.GetNodeLabelCrossingPenalty() && value > config.GetEdgeLabelCrossingPenalty() && value > config.GetEdgeCrossingPenalty() * 5 && value > config.GetNodeCrossingPenalty() * 2;
		}

		internal class PortTag {
		}
	}
}
