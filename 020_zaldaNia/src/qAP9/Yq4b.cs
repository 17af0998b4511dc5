/*
 * Keeps a chosen set of nodes in place across the core layout. ApplyLayout collects the nodes
 * whose uq4i flag is true, takes a reference point of their bounds before and after Yji9, and
 * moves all nodes by the difference so that this point returns to where it was. mjMG computes the
 * bounds, and djDa picks the point according to the policy.
 */
using qAP9;
namespace qAP9 {
	public class Yq4b : nAvr {
		private bool includeFixedEdges;
		private bool boundsOption;
		private sbyte policy = (sbyte)rqQ5.JqpM;
		public Yq4b([CanBeNull] jAYF coreLayouter = null) : base(coreLayouter) {
		}
		public virtual rqQ5 vjDJ() {
			return (rqQ5)policy;
		}
		public virtual void wjDK(rqQ5 value) {
			// Only values from JqpM to DqpU are accepted; anything else throws and leaves the old
			// policy in place.
			if (value >= rqQ5.JqpM && value <= rqQ5.DqpU) {
				policy = (sbyte)value;
			}
			else {
				throw new System.ArgumentException("Invalid policy: " + ((sbyte)value).ToString());
			}
		}
		public virtual bool PjDr() {
			return includeFixedEdges;
		}
		public virtual void UjDt(bool value) {
			includeFixedEdges = value;
		}
		public virtual bool FjDn() {
			return boundsOption;
		}
		public virtual void DjDs(bool value) {
			boundsOption = value;
		}
		public override void ApplyLayout([NotNull] LqyC graph) {
			IDataProvider fixedMarker = graph.ijb7(uq4i);
			if (fixedMarker != null) {
				Cqsf fixedNodes = new Cqsf();
				fhpl after;
				fhpl before;
				for (gqJh cursor = graph.Vjbm(); cursor.vj5N(); cursor.fj57()) {
					if (fixedMarker.GetBool(cursor.qjnJ)) {
						fixedNodes.Add(cursor.qjnJ);
					}
				}
				after = (before = djDa(graph, fixedNodes));
				Yji9(graph);
				after = djDa(graph, fixedNodes);
				if (before != null && after != null) {
					// Example: before (10, 20) and after (40, 5) shift every node by (-30, 15). If
					// either point is null, nothing moves.
					VlAI.clVP(graph, graph.Vjbm(), before.X - after.X, before.Y - after.Y);
				}
			}
			else {
				Yji9(graph);
			}
		}
		[CanBeNull]
		protected virtual fhpl djDa([NotNull] LqyC graph, [NotNull] Cqsf fixedNodes) {
			return djDa(mjMG(graph, fixedNodes));
		}
		[CanBeNull]
		protected virtual fhpl djDa([NotNull] DqDb bounds) {
			// Negative width or height marks empty bounds, such as the (0, 0, -1, -1) returned by
			// mjMG, and yields null, so no shift happens.
			if (bounds == null || bounds.Aj2A < 0d || bounds.Vj2V < 0d) {
				return null;
			}
			rqQ5 current = vjDJ();
			switch (current) {
				case rqQ5.JqpM:
					return new fhpl(bounds.djsi, bounds.pjsN);
				case rqQ5.GqpH:
					return new fhpl(bounds.X, bounds.Y);
				case rqQ5.qqpo:
					return new fhpl(bounds.X + bounds.Aj2A, bounds.Y + bounds.Vj2V);
				case rqQ5.vqpT:
					return new fhpl(bounds.X + bounds.Aj2A, bounds.Y);
				case rqQ5.DqpU:
					return new fhpl(bounds.X, bounds.Y + bounds.Vj2V);
				default:
					throw new System.ArgumentException("Invalid policy: " + ((sbyte)current).ToString());
			}
		}
		[NotNull]
		protected virtual DqDb mjMG([NotNull] LqyC graph, [NotNull] Cqsf fixedNodes) {
			if (fixedNodes.kqOp()) {
				return new DqDb(0d, 0d, -1d, -1d);
			}
			Phhn edges = new Phhn();
			oqwb fixedSet;
			// Edges between fixed nodes count only when PjDr is true; otherwise the set stays
			// empty and no edge passes the test below.
			if (PjDr()) {
				fixedSet = new oqwb(fixedNodes);
			}
			else {
				fixedSet = new oqwb();
			}
			oqwb visited = new oqwb();
			fqJR cursor = graph.Cjbp();
			while (cursor.vj5N()) {
				zaldaNia.Algorithms.Edge edge = cursor.SjnK;
				// The visited set ensures each edge is considered only once.
				if (visited.Add(edge)) {
					if (fixedSet.Contains(edge.Source)) {
						if (fixedSet.Contains(edge.Target)) {
							edges.Add(edge);
						}
					}
				}
				cursor.fj57();
			}
			return VlAI.klV1(graph, fixedNodes.iqsw(), edges.thhs(), FjDn());
		}
		[NotNull]
		public static readonly ThhK<bool> uq4i = new ThhK<bool>(typeof(Yq4b), "FixNodeLayoutStage", "FixedNodeDpKey");
	}
}
