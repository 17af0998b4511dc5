/*
 * Wraps the core layout so that marked edge end points survive it. Before Yji9 runs, ApplyLayout
 * records the current source and target points of each edge whose marker says so. Afterwards it
 * compares them with the new points and, depending on WjD8, either adds them to the edge path as
 * absolute points or writes them back as end points.
 */
using qAP9;
namespace qAP9 {
	public class Oq4k : nAvr {
		private bool addPathPoints = true;
		public Oq4k([CanBeNull] jAYF coreLayouter = null) : base(coreLayouter) {
		}
		public virtual bool WjD8() {
			return addPathPoints;
		}
		public virtual void DjDI(bool value) {
			addPathPoints = value;
		}
		public override void ApplyLayout([NotNull] LqyC graph) {
			// Without a core layouter nothing happens, not even Yji9.
			if (fjMc == null) {
				return;
			}
			IDataProvider sourceMarker = graph.ijb7(Ulh1.Wlhm);
			IDataProvider targetMarker = graph.ijb7(Ulh1.Rlhp);
			// With neither marker present, the recording pass is skipped.
			if (sourceMarker == null && targetMarker == null) {
				Yji9(graph);
				return;
			}
			XqXT sourcePoints = uhOT.ahOd();
			XqXT targetPoints = uhOT.ahOd();
			Phhn edges = new Phhn();
			fqJR cursor = graph.Cjbp();
			while (cursor.vj5N()) {
				zaldaNia.Algorithms.Edge edge = cursor.SjnK;
				if (IsMarked(edge, sourceMarker)) {
					sourcePoints.Set(edge, graph.Fja2(edge));
					edges.Add(edge);
				}
				if (IsMarked(edge, targetMarker)) {
					targetPoints.Set(edge, graph.Wjab(edge));
					// An edge marked at both ends is listed only once.
					if (sourcePoints.Get(edge) == null) {
						edges.Add(edge);
					}
				}
				cursor.fj57();
			}
			Yji9(graph);
			fqJR edgeCursor = edges.thhs();
			while (edgeCursor.vj5N()) {
				zaldaNia.Algorithms.Edge edge = edgeCursor.SjnK;
				qqOh path = null;
				fhpl sourcePoint = (fhpl)sourcePoints.Get(edge);
				if (sourcePoint != null && !graph.Fja2(edge).Equals(sourcePoint)) {
					if (addPathPoints) {
						path = graph.njav(edge);
						// Stored points are relative to the node; ToAbsolute adds the node's ajKU
						// and EjKF values, e.g. offset (5, -3) with values 100 and 40 becomes
						// (105, 37).
						path.bqOR(ToAbsolute(sourcePoint, edge.Source, graph));
					}
					else {
						graph.sjai(edge, sourcePoint);
					}
				}
				fhpl targetPoint = (fhpl)targetPoints.Get(edge);
				if (targetPoint != null && !graph.Wjab(edge).Equals(targetPoint)) {
					if (addPathPoints) {
						if (path == null) {
							path = graph.njav(edge);
						}
						path.XqOG(ToAbsolute(targetPoint, edge.Target, graph));
					}
					else {
						graph.PjaM(edge, targetPoint);
					}
				}
				if (path != null) {
					graph.HjaB(edge, path);
				}
				edgeCursor.fj57();
			}
		}
		private static fhpl ToAbsolute(fhpl offset, rAp6 node, LqyC graph)
        {
            return new fhpl(graph.ajKU(node) + offset.X, graph.EjKF(node) + offset.Y);
		}
		private static bool IsMarked(zaldaNia.Algorithms.Edge edge, IDataProvider marker)
        {
            return marker != null && marker.Get(edge) != null && ((Jlly) marker.Get(edge)).VjIt();
		}
	}
}
