/*
 * Removes bends that lie on a straight line before the core layouter runs, then puts equivalent
 * bends back afterwards. For each affected edge, or each edge when no AffectedEdgesDpKey provider
 * is registered, points that ih1s.sh18 accepts between a segment start and the next point are
 * dropped. Their distances are stored in CollinearBendInfo records, tagged with a segment index
 * and normalized to fractions of the segment. After fjMc.ApplyLayout, each record finds its
 * segment in the new path and inserts points at the same fractions.
 */
using zaldaNia.Algorithms;

namespace qAP9
{
	internal class HideCollinearBendsStage : nAvr
	{
		private class CollinearBendInfo
		{
			internal Edge edge;

			internal int segmentIndex;

			internal System.Collections.Generic.IList<object> ratios;

			public virtual bool IsEmpty
			{
				get
				{
					return mqf8.b<object>(ratios);
				}
			}

			public CollinearBendInfo(Edge edge, int segmentIndex)
			{
				ratios = new Lqf3();
				this.edge = edge;
				this.segmentIndex = segmentIndex;
			}

			/// <summary>
			/// Distances become fractions of the start-to-end length. When start and end coincide
			/// the length is 0, and the ratios stay raw distances.
			/// </summary>
			public virtual void Normalize(fhpl start, fhpl end)
			{
				double length = start.XhpR(end);
				if (length > 0.0)
				{
					System.Collections.Generic.IList<object> normalized = new Lqf3();
					IIterator cursor = mqf8.c(ratios);
					while (cursor.HasNext())
					{
						double distance = gqw7.f((System.IConvertible)(double?)cursor.Next());
						normalized.Add(distance / length);
					}
					ratios = normalized;
				}
			}
		}

		public static readonly phhg<bool> AffectedEdgesDpKey = new phhg<bool>(typeof(HideCollinearBendsStage), "HideCollinearBendsStage", "AffectedEdgesDpKey");

		public HideCollinearBendsStage(jAYF coreLayouter)
			: base(coreLayouter)
		{
		}

		public override void ApplyLayout([NotNull] LqyC graph)
		{
			System.Collections.Generic.IList<object> infos = new Lqf3();
			IDataProvider affectedEdges = graph.ijb7(AffectedEdgesDpKey);
			fqJR edgeCursor = graph.Cjbp();
			while (edgeCursor.vj5N())
			{
				Edge edge = edgeCursor.SjnK;
				if (affectedEdges == null || affectedEdges.GetBool(edge))
				{
					qqOh path = graph.njav(edge);
					HhGx cell = path.kqOD;
					fhpl segmentStart = (fhpl)cell.AhGX;
					cell = cell.ShGg();
					fhpl current = (fhpl)cell.AhGX;
					int index = 1;
					int originalCount = path.Count;
					CollinearBendInfo info = new CollinearBendInfo(edge, index);
					// Example with points (0,0),(5,0),(10,0),(10,10): (5,0) passes the check, so 5
					// is recorded and (5,0) removed, and current becomes (10,0). At (10,10) the
					// record closes on (0,0)-(10,0) as ratio 0.5 for segment 1.
					for (cell = cell.ShGg(); cell != null; cell = cell.ShGg())
					{
						fhpl next = (fhpl)cell.AhGX;
						if (ih1s.sh18(segmentStart, next, current))
						{
							info.ratios.Add(segmentStart.XhpR(current));
							path.WqOM(cell.dhG5());
							current = next;
						}
						else
						{
							AddIfNotEmpty(segmentStart, current, info, infos);
							info = new CollinearBendInfo(edge, index + 1);
							segmentStart = current;
							current = next;
						}
						index++;
					}
					if (!mqf8.b<object>(info.ratios))
					{
						AddIfNotEmpty(segmentStart, current, info, infos);
					}
					// The path is written back only when bends were actually removed.
					if (path.Count < originalCount)
					{
						graph.HjaB(edge, path);
					}
				}
				edgeCursor.fj57();
			}
			fjMc.ApplyLayout(graph);
			IIterator infoCursor = mqf8.c(infos);
			while (infoCursor.HasNext())
			{
				CollinearBendInfo info = (CollinearBendInfo)infoCursor.Next();
				qqOh path = graph.njav(info.edge);
				fhpl start = (fhpl)path.HqOL;
				HhGx cell = path.kqOD;
				// Segment index k runs from point k-1 to point k. The walk stops with start on
				// point k-1 and cell on point k, and when the path has fewer points nothing is
				// inserted.
				int remaining = info.segmentIndex;
				while (cell != null && remaining > 0)
				{
					if (remaining == 1)
					{
						start = (fhpl)cell.AhGX;
					}
					cell = cell.ShGg();
					remaining--;
				}
				if (cell != null)
				{
					fhpl end = (fhpl)cell.AhGX;
					IIterator ratioCursor = mqf8.c(info.ratios);
					while (ratioCursor.HasNext())
					{
						double ratio = gqw7.f((System.IConvertible)(double?)ratioCursor.Next());
						// A ratio of 0.5 on a new segment (0,0)-(20,0) yields (10,0).
						fhpl point = new fhpl(start.rhp3 + ratio * (end.rhp3 - start.rhp3), start.LhpO + ratio * (end.LhpO - start.LhpO));
						path.qqO3(point, cell);
					}
					graph.HjaB(info.edge, path);
				}
			}
		}

		private void AddIfNotEmpty(fhpl start, fhpl end, CollinearBendInfo info, System.Collections.Generic.IList<object> infos)
		{
			if (!info.IsEmpty)
			{
				info.Normalize(start, end);
				infos.Add(info);
			}
		}
	}
}
