using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace qAP9
{
	using Edge = zaldaNia.Algorithms.Edge ;

	using Path = zaldaNia.Layout.Router.Polyline.Path ;

	/// <summary>
	/// This class contains the path searching logic for the polyline router.
	/// <p>
	/// Entrances of the partition cells are expanded in the order of their estimated total cost,
	/// starting from the cells next to the source of an edge, until a target cell is reached.
	/// If the search takes too long, the cost settings are relaxed step by step; if no path is found
	/// at all, a simple fallback path is used.
	/// </p>
	/// </summary>
	public class vlMK
	{
		private XqXT edgePaths ;
		internal int tlMs ;
		internal int TlMa ;
		internal int[] blMD ;
		private TAwz segmentTracker ;
		private SAZE distanceEstimator ;
		internal QlNU llMf ;
		private Lqf3 stages ;
		private qqOh entranceListeners ;
		private qqOh filters ;
		private Lqf3 cellsWithPropagations ;
		private YAoC queue ;
		private UlNR deadline ;
		private double[] costs ;
		private double[] stageCosts ;
		private double[] maxCosts ;
		private GACa fallbackSearch ;
		private Lqf3 borderIntervals ;
		private Lqf3 entranceIntervals;
		private lqaY candidateIntervals ;

		/// <summary>
		/// Creates a new instance. </summary>
		public vlMK()
		{
			stages = new Lqf3();
			entranceListeners = new qqOh();
			filters = new qqOh();
			cellsWithPropagations = new Lqf3();
			queue = new YAoC();
		}
		internal static readonly ThhK<object> LlMC = new ThhK<object>(typeof(vlMK), "PathSearch", "VisitedNeighborsDpKey");

		internal virtual GACa uYlt()
		{
			return fallbackSearch;
		}
		/// <summary>
		/// Returns the stages of which this path search is composed. </summary>
		/// <returns> the list of path search stages </returns>
		internal virtual Lqf3 XYlL()
		{
			return stages;
		}
		/// <summary>
		/// Adds a path search stage to the end of the stage list.
		/// </summary>
		public virtual bool JYln(qAoN stage)
		{
			return stages.Add(stage);
		}
		/// <summary>
		/// Removes a path search stage from the stage list. </summary>
		public virtual bool uYls(qAoN stage)
		{
			return stages.Remove(stage);
		}
		/// <summary>
		/// Returns the listeners that are notified about entrance events. </summary>
		internal virtual qqOh sYla()
		{
			return entranceListeners;
		}
		/// <summary>
		/// Adds a listener that is notified about entrance events. </summary>
		internal virtual bool mYlD(dAtN listener)
		{
			return entranceListeners.Add(listener);
		}
		/// <summary>
		/// Removes a listener that is notified about entrance events. </summary>
		internal virtual bool BYl8(dAtN listener)
		{
			return entranceListeners.Remove(listener);
		}
		/// <summary>
		/// Notifies all listeners about the given entrance event. </summary>
		private void NotifyListeners(JleK entrance, DlNB segment, lAtU eventType)
		{
			WVYw cursor = sYla().Cursor();
			while (true)
			{
				if (!cursor.vj5N())
				{
					break;
				}
				((dAtN) cursor.sj55).tjkm(entrance, segment, eventType);
				cursor.fj57();
			}
		}
		/// <summary>
		/// Returns the filters that restrict the intervals through which an entrance is propagated.
		/// </summary>
		internal virtual qqOh TYlI()
		{
			return filters;
		}
		/// <summary>
		/// Adds a filter that restricts the intervals through which an entrance is propagated. </summary>
		public virtual bool hYlf(fADO filter)
		{
			return filters.Add(filter);
		}
		/// <summary>
		/// Removes a filter that restricts the intervals through which an entrance is propagated. </summary>
		public virtual bool RYlw(fADO filter)
		{
			return filters.Remove(filter);
		}
		/// <summary>
		/// Initializes this instance. </summary>
		public virtual void IYqP(QlNU context)
		{
			llMf = context;
			edgePaths = uhOT.ahOd();
			tlMs = 0;
			entranceIntervals = new Lqf3();
			borderIntervals = new Lqf3();
			candidateIntervals = new lqaY();
			for (int i = 0; i < XYlL().get_Count(); i++)
			{
				((qAoN) XYlL().get_Item(i)).Initialize(context);
			}
			segmentTracker = new TAwz(context);
			distanceEstimator = new SAZE(context);
			fallbackSearch = new GACa(context);
		}
		/// <summary>
		/// Resets this instance. </summary>
		public virtual void rjb3()
		{
			for (int i = 0; i < XYlL().get_Count(); i++)
			{
				((qAoN) XYlL().get_Item(i)).ajeM();
			}
			stages.Clear();
			LqyC graph = llMf.XjKM;
			entranceListeners.Clear();
			filters.Clear();
			cellsWithPropagations.Clear();
			queue.d();
			deadline = null;
			edgePaths = null;
			borderIntervals = null;
			entranceIntervals = null;
			candidateIntervals = null;
			if (llMf.rlN6 == null)
			{
				IDataProvider provider = graph.ijb7(LlMC);
				if (provider != null && provider.Get(graph) is int[])
				{
					((int[]) provider.Get(graph))[0] = tlMs;
				}
			}
			llMf = null;
			blMD = null;
			costs = null;
			stageCosts = null;
			maxCosts = null;
			distanceEstimator.b();
			distanceEstimator = null;
			fallbackSearch = null;
			segmentTracker = null;
		}
		/// <summary>
		/// Caches the path for this edge part. </summary>
		private void CachePath(iACM part, Path path)
		{
			part.gj7a(path);
			if (path != null)
			{
				distanceEstimator.b(path);
			}
		}
		/// <summary>
		/// Registers the given path as a solution for the given edge. </summary>
		internal virtual void eYlZ(DlNB segment, Edge edge, Path path)
		{
			edgePaths.Set(edge, path);
			segment.UYh5().HjaB(edge, path);
			if (path == null)
			{
				segment.pYqn(edge).a();
			}
		}
		/// <summary>
		/// Returns the current solution path for the given edge or <code>null</code>, if no solution has been calculated for this edge yet. </summary>
		public virtual Path oYly(Edge edge)
		{
			return (Path) edgePaths.Get(edge);
		}
		/// <summary>
		/// Performs a local search for the solution of the current edge of the given segment. </summary>
		protected virtual void gYlS(DlNB segment)
		{
			Edge edge = segment.RYh1();
			khli abortHandler = khli.shl7(llMf.XjKM);
			bool solved = false;
			qAKz settings = segment.NYh0();
			PenaltySettings originalCosts = settings.xj7x;
			double relaxation = 0;
			aACe edgeInfo = segment.pYqn(edge);
			IList<object> parts = edgeInfo.b();
			PenaltySettings[] originalPartCosts = new PenaltySettings[parts.Count];
			for (int i = 0; i < parts.Count; i++)
			{
				iACM part = (iACM) parts[i];
				originalPartCosts[i] = part.lj74().xj7x;
				part.Hj7s(new BAZ3(segmentTracker));
			}
			TlMa = 0;
			blMD = new int[1];
			while (!solved)
			{
				int expansions = 0;
				segment.gYhU(edgeInfo);
				for (int i = 0; i < XYlL().get_Count(); i++)
				{
					((qAoN) XYlL().get_Item(i)).EjN2(segment);
				}
				if (abortHandler.nYq9() || llMf.iYhj() == 0)
				{
					break;
				}
				bool aborted = false;
				int solvedParts = 0;
				bool relax = false;
				for (int partIndex = 0; partIndex < parts.Count; partIndex++)
				{
					iACM part = (iACM) parts[partIndex];
					if (part.wjkh() != null)
					{
						solvedParts++;
						continue;
					}
					bool found = false;
					segment.gYhU(part);
					for (int i = 0; i < XYlL().get_Count(); i++)
					{
						((qAoN) XYlL().get_Item(i)).FjNU(segment);
					}
					segmentTracker.a(segment);
					distanceEstimator.c(segment);
					if (abortHandler.nYq9() || llMf.iYhj() == 0)
					{
						aborted = true;
						break;
					}
					IIterator starts = CollectStartEntrances(segment).b();
					while (starts.HasNext())
					{
						JleK start = (JleK) starts.Next();
						start.DYAz(start.lYAQ() + ComputeExtraCost(start));
						start.NYVV(Math.Max(EstimateDistance(start), SjN0(start, segment)));
						queue.a(start, start.lYAQ() + start.UYVA());
						start.dYAS(true);
						NotifyListeners(start, segment, lAtU.Queued);
					}
					while (!queue.a())
					{
						relax = false;
						JleK current = queue.b();
						NotifyListeners(current, segment, lAtU.Polled);
						current.dYAS(false);
						wlMu cell = current.HYAt;
						HYhq(segment, false);
						if (segment.yYhN(cell) && IsAccepted(current))
						{
							found = true;
							solvedParts++;
							Path path = a(current);
							GjN7(path);
							CachePath(part, path);
							part.AjkO(llMf.XjKM);
							HYhq(segment, false);
							break;
						}
						IList<object> neighbors = llMf.AjcI.ijcp.tYqu(cell);
						for (int n = 0; n < neighbors.Count; n++)
						{
							wlMu neighbor = (wlMu) neighbors[n];
							QYlz(current, neighbor, segment);
							expansions++;
							tlMs++;
							TlMa++;
						}
						if (relaxation < 1 && deadline.b())
						{
							relax = true;
							break;
						}
						if (expansions > 10000 && (edge.gAy7() || part.pj7n().Vjew()))
						{
							break;
						}
					}
					if (found)
					{
						ClearPropagations();
						continue;
					}
					for (int i = 0; i < XYlL().get_Count(); i++)
					{
						((qAoN) XYlL().get_Item(i)).KjNN(segment);
					}
					ClearPropagations();
					break;
				}
				if (aborted)
				{
					break;
				}
				solved = parts.Count == solvedParts;
				if (solved)
				{
					continue;
				}
				segment.gYhU(edgeInfo);
				for (int i = 0; i < XYlL().get_Count(); i++)
				{
					((qAoN) XYlL().get_Item(i)).BjNk(segment);
				}
				if (expansions > 10000 && (edge.gAy7() || HasPendingConflict(parts)))
				{
					break;
				}
				if (!relax)
				{
					break;
				}
				relaxation = Math.Min(1, relaxation + 0.25);
				PenaltySettings relaxedCosts = originalCosts.CreateCopy();
				bYl4(relaxedCosts, relaxation, segment);
				settings.xj7x = relaxedCosts;
				for (int i = 0; i < parts.Count; i++)
				{
					PenaltySettings partCosts = originalPartCosts[i].CreateCopy();
					bYl4(partCosts, relaxation, segment);
					((iACM) parts[i]).lj74().xj7x = partCosts;
				}
			}
			if ((object) settings.xj7x != (object) originalCosts)
			{
				settings.xj7x = originalCosts;
				for (int i = 0; i < parts.Count; i++)
				{
					((iACM) parts[i]).lj74().xj7x = originalPartCosts[i];
				}
			}
			if (solved)
			{
				Path path;
				if (parts.Count == 1)
				{
					path = ((iACM) parts[0]).wjkh();
				}
				else
				{
					path = Path.a(edgeInfo, segment, llMf.AjcI.ijcp);
				}
				eYlZ(segment, edge, path);
			}
			else
			{
				if (HYhq(segment, false))
				{
					fallbackSearch.a(true);
				}
				fallbackSearch.c(true);
				fallbackSearch.d(true);
				fallbackSearch.e(true);
				Path fallback = fallbackSearch.a(segment);
				eYlZ(segment, edge, fallback);
				fallbackSearch.a(false);
				fallbackSearch.a(segment, fallback);
				fallbackSearch.e(false);
				fallbackSearch.c(false);
				fallbackSearch.d(false);
			}
			segment.gYhU(edgeInfo);
			for (int i = 0; i < XYlL().get_Count(); i++)
			{
				((qAoN) XYlL().get_Item(i)).QjNc(segment);
			}
			blMD[0] = TlMa;
			if (llMf.rlN6 != null)
			{
				llMf.rlN6.SetInt(edge, TlMa);
				((IList<object>) llMf.rlN6.Get("VISITED")).Add(TlMa);
			}
		}
		private static bool HasPendingConflict(IList<object> parts)
		{
			IIterator cursor = mqf8.c<object>(parts);
			while (cursor.HasNext())
			{
				BAZ3 data = ((iACM) cursor.Next()).pj7n();
				if (data != null)
				{
					if (data.Vjew())
					{
						return true;
					}
				}
			}
			return false;
		}
		private double EstimateDistance(JleK entrance)
		{
			return distanceEstimator.a(entrance);
		}
		/// <summary>
		/// Scales down the penalties of the given cost settings according to the given relaxation level. </summary>
		protected virtual void bYl4(PenaltySettings costSettings, double relaxationLevel, DlNB segment)
		{
			double h = 1 - Math.Min(1, Math.Max(0, relaxationLevel - 0.3) * 2);
			costSettings.SetNodeLabelCrossingPenalty(gqw7.a(costSettings.GetNodeLabelCrossingPenalty() * h));
			double i = 1 - Math.Min(1, relaxationLevel * 2);
			costSettings.SetInvalidEdgeGroupingPenalty(gqw7.a(costSettings.GetInvalidEdgeGroupingPenalty() * i));
			costSettings.SetSingleSidePortPenalty(gqw7.a(costSettings.GetSingleSidePortPenalty() * i));
			costSettings.SetPortViolationPenalty(gqw7.a(costSettings.GetPortViolationPenalty() * i));
			costSettings.SetGroupNodeCrossingPenalty(gqw7.a(costSettings.GetGroupNodeCrossingPenalty() * i));
			double j = 1 - Math.Min(1, relaxationLevel * 3.5);
			costSettings.SetPartitionGridCellReentrancePenalty(gqw7.a(costSettings.GetPartitionGridCellReentrancePenalty() * j));
			costSettings.SetBendsInNodeToEdgeDistancePenalty(gqw7.a(costSettings.GetBendsInNodeToEdgeDistancePenalty() * j));
			costSettings.SetMinimumFirstSegmentLengthPenalty(gqw7.a(costSettings.GetMinimumFirstSegmentLengthPenalty() * j));
			costSettings.SetMinimumLastSegmentLengthPenalty(gqw7.a(costSettings.GetMinimumLastSegmentLengthPenalty() * j));
			costSettings.SetSelfCrossingPenalty(gqw7.a(costSettings.GetSelfCrossingPenalty() * j));
			costSettings.SetMonotonyViolationPenalty(gqw7.a(costSettings.GetMonotonyViolationPenalty() * j));
			costSettings.SetMinimumNodeCornerDistancePenalty(gqw7.a(costSettings.GetMinimumNodeCornerDistancePenalty() * j));
			costSettings.SetGroupNodeCornerDistancePenalty(gqw7.a(costSettings.GetGroupNodeCornerDistancePenalty() * j));
			double k = 1 - Math.Min(1, relaxationLevel * 10);
			costSettings.SetEdgeCrossingPenalty(gqw7.a(costSettings.GetEdgeCrossingPenalty() * k));
			costSettings.SetNodeCrossingPenalty(gqw7.a(costSettings.GetNodeCrossingPenalty() * k));
			costSettings.SetEdgeLabelCrossingPenalty(gqw7.a(costSettings.GetEdgeLabelCrossingPenalty() * k));
			costSettings.SetMinimumNodeToEdgeDistancePenalty(gqw7.a(costSettings.GetMinimumNodeToEdgeDistancePenalty() * k));
			costSettings.SetMinimumGroupNodeToEdgeDistancePenalty(gqw7.a(costSettings.GetMinimumGroupNodeToEdgeDistancePenalty() * k));
		}
		private double ComputeExtraCost(JleK entrance)
		{
			double sum = 0;
			for (int i = 0; i < XYlL().get_Count(); i++)
			{
				qAoN stage = (qAoN) XYlL().get_Item(i);
				sum += stage.cjNi(entrance);
			}
			return sum;
		}
		/// <summary>
		/// Removes the propagation data stored at the cells and clears the queue. </summary>
		private void ClearPropagations()
		{
			for (int i = 0; i < cellsWithPropagations.get_Count(); i++)
			{
				((wlMu) cellsWithPropagations.get_Item(i)).uYlg(null);
			}
			cellsWithPropagations.Clear();
			queue.d();
		}
		/// <summary>
		/// Searches paths for all edges of the given segment, sharing the segment's time budget among them. </summary>
		public virtual void MYlQ(DlNB segment)
		{
			int remaining = segment.cjbJ().lj5o;
			if (remaining == 0)
			{
				return;
			}
			long end = gqw7.d() + segment.oYhW();
			for (int i = 0; i < XYlL().get_Count(); i++)
			{
				((qAoN) XYlL().get_Item(i)).yjNe(segment);
			}
			fqJR edges = segment.cjbJ();
			while (edges.vj5N())
			{
				Edge edge = edges.SjnK;
				segment.OYhm(edge);
				if (segment.mYhJ() != long.MaxValue)
				{
					long now = gqw7.d();
					long share = (end - now) / remaining;
					long stop = now + Math.Max(share, segment.mYhJ());
					deadline = new xlNP(now, stop);
				}
				else
				{
					deadline = new DlN9();
				}
				gYlS(segment);
				remaining--;
				edges.fj57();
			}
			for (int i = 0; i < XYlL().get_Count(); i++)
			{
				((qAoN) XYlL().get_Item(i)).gjNd(segment);
			}
			NlNJ paths = segment.UYh5();
			fqJR solvedEdges = segment.cjbJ();
			while (solvedEdges.vj5N())
			{
				Edge edge = solvedEdges.SjnK;
				if (oYly(edge) != null)
				{
					ElbN entry = paths.wYhr(edge);
					if (entry != null)
					{
						aACe edgeInfo = segment.pYqn(edge);
						for (int i = 0; i < edgeInfo.b().Count; i++)
						{
							((iACM) edgeInfo.b()[i]).Tjk1(edge.Graph);
						}
						UpdateCells(entry, edgeInfo);
					}
				}
				solvedEdges.fj57();
			}
			for (int i = 0; i < XYlL().get_Count(); i++)
			{
				((qAoN) XYlL().get_Item(i)).NjNx(paths);
			}
		}
		private static void UpdateCells(ElbN entry, aACe edgeInfo)
		{
			ulb3[] transitions = entry.SYqa();
			for (int i = 0; i < transitions.Length; i++)
			{
				ulb3 transition = transitions[i];
				transition.HYAt.sYlc().a(transition, edgeInfo, entry.SjnK.Graph);
			}
		}
		protected virtual void GjN7(Path path)
		{
			for (int i = 0; i < XYlL().get_Count(); i++)
			{
				((qAoN) XYlL().get_Item(i)).GjN7(path);
			}
		}
		/// <summary>
		/// Creates the start entrances that lead from the source cells of the segment into their neighbor cells. </summary>
		private qqOh CollectStartEntrances(DlNB segment)
		{
			qqOh entrances = new qqOh();
			for (int i = 0; i < XYlL().get_Count(); i++)
			{
				((qAoN) XYlL().get_Item(i)).ajNb(entrances);
			}
			int count = segment.qYh6();
			for (int h = 0; h < count; h++)
			{
				wlMu cell = segment.YYhB(h);
				JleK source = new JleK(cell);
				IIterator neighbors = mqf8.c<object>(llMf.AjcI.ijcp.tYqu(cell));
				while (neighbors.HasNext())
				{
					wlMu neighbor = (wlMu) neighbors.Next();
					if (!segment.wYhE(neighbor))
					{
						JleK entrance = new JleK(neighbor);
						entrance.BYAa(source);
						entrance.aYAZ(a(source, neighbor));
						entrance.EYAI(b(cell, neighbor));
						entrances.Add(entrance);
					}
				}
			}
			return entrances;
		}
		/// <summary>
		/// Collects the intervals on the common border of the entrance's cell and the neighbor cell
		/// through which the entrance may be propagated. </summary>
		private bool CollectIntervals(JleK entrance, wlMu neighbor, hqSe side, DlNB segment)
		{
			borderIntervals.Clear();
			QlMh border = b(entrance.HYAt, neighbor);
			if (border == null)
			{
				throw new System.ArgumentException("neighborCell has no common border with the PartitionCell of currentEntrance");
			}
			qqOh filterList = TYlI();
			if (!filterList.kqOp())
			{
				int[] addedCounts = new int[filterList.Count];
				int h = 0;

				for (HhGx node = filterList.kqOD; node != null; node = node.ShGg())
				{
					fADO filter = (fADO) node.AhGX;
					int before = borderIntervals.get_Count();
					filter.kjdG(entrance, neighbor, border, borderIntervals, segment);
					addedCounts[h++] = borderIntervals.get_Count() - before;
				}
				int total = borderIntervals.get_Count();
				if (total > 1)
				{
					int start = 0;
					for (int m = 0; m < addedCounts.Length; m++)
					{
						int end = start + addedCounts[m];
						for (int n = start; n < end; n++)
						{
							QlMh first = (QlMh) borderIntervals.get_Item(n);
							for (int q = end; q < total; q++)
							{
								QlMh second = (QlMh) borderIntervals.get_Item(q);
								if (first.jYl9(second))
								{
									continue;
								}
								else if (second.jYl9(first))
								{
									continue;
								}
								QlMh intersection = QlMh.tlMR(first, second);
								if (intersection == null)
								{
									continue;
								}
								borderIntervals.Add(intersection);
							}
						}
						start += addedCounts[m];
					}
				}
			}
			borderIntervals.Add(border);
			if ((object) side != (object) entrance.VYAw())
			{
				return false;
			}
			if (entrance.PYA8() == null)
			{
				return false;
			}
			double cost = border.NjDB;
			bool flag = border.CYV2;
			vliw range = entrance.PYA8().wYlE;
			vliw tolerantRange = new vliw(range.fYlu() - 1e-06, range.BYlO() + 1e-06);
			oqwb seen = new oqwb();
			entranceIntervals.Clear();
			for (int y = 0; y < borderIntervals.get_Count(); y++)
			{
				bool added = false;
				QlMh candidate = (QlMh) borderIntervals.get_Item(y);
				vliw interval = candidate.wYlE;
				if (tolerantRange.GYlp(interval) > 0 || interval.jYl9(range, 1e-06))
				{
					if (seen.Add(interval))
					{
						entranceIntervals.Add(candidate);
						added = true;
					}
				}
				else
				{
					if (interval.fYlu() < tolerantRange.fYlu())
					{
						vliw lower = new vliw(interval.fYlu(), tolerantRange.fYlu());
						if (seen.Add(lower))
						{
							entranceIntervals.Add(new QlMh(lower, cost, flag));
							added = true;
						}
					}
					if (interval.BYlO() > tolerantRange.BYlO())
					{
						vliw upper = new vliw(tolerantRange.BYlO(), interval.BYlO());
						if (seen.Add(upper))
						{
							entranceIntervals.Add(new QlMh(upper, cost, flag));
							added = true;
						}
					}
					vliw overlap = vliw.YliZ(range, interval);
					if (overlap != null && seen.Add(overlap))
					{
						entranceIntervals.Add(new QlMh(overlap, cost, flag));
						added = true;
					}
				}
				if (!added)
				{
					if (seen.Add(interval))
					{
						entranceIntervals.Add(candidate);
					}
				}
			}
			return true;
		}
		/// <summary>
		/// Returns false when some stage has decided that the given entrance is not acceptable
		/// as the end of a path. </summary>
		private bool IsAccepted(JleK entrance)
		{
			for (int i = 0; i < XYlL().get_Count(); i++)
			{
				if (!((qAoN) XYlL().get_Item(i)).ijNM(entrance))
				{
					return false;
				}
			}
			return true;
		}
		/// <summary>
		/// Propagates the given entrance into the given neighbor cell. </summary>
		protected virtual void QYlz(JleK entrance, wlMu neighbor, DlNB segment)
		{
			hqSe side = a(entrance, neighbor);
			Lqf3 intervals;
			if (CollectIntervals(entrance, neighbor, side, segment))
			{
				intervals = entranceIntervals;
			}
			else
			{
				intervals = borderIntervals;
			}
			JleK[] existing = new JleK[intervals.get_Count()];
			oqwb seen = new oqwb(intervals.get_Count());
			candidateIntervals.b();
			int l = 0;
			for (int r = 0; r < intervals.get_Count(); r++)
			{
				QlMh interval = (QlMh) intervals.get_Item(r);
				if (!seen.Add(interval.wYlE))
				{
					continue;
				}
				JleK best;
				if ((object) segment.gYh9().Xj78 == (object) segment.gYh9().Target)
				{
					best = null;
				}
				else
				{
					best = GetBestPropagation(entrance, neighbor, interval);
					if (best != null && best.lYAQ() < entrance.lYAQ())
					{
						continue;
					}
				}
				existing[l++] = best;
				candidateIntervals.a(interval);
				HYhq(segment, false);
			}
			iACM part = segment.gYh9();
			wlMu cell = entrance.HYAt;
			int depth = 0;
			if (entrance.sYV3() != null)
			{
				depth = entrance.sYV3().LYq7();
			}
			QlMh[] candidates = new QlMh[candidateIntervals.a()];
			ulb3[] transitions = new ulb3[candidateIntervals.a()];
			if (maxCosts == null || maxCosts.Length < candidateIntervals.a())
			{
				int size = maxCosts == null ? 15 : maxCosts.Length + 5;
				maxCosts = new double[Math.Max(size, candidateIntervals.a())];
			}
			for (int v = 0; v < candidateIntervals.a(); v++)
			{
				QlMh interval = (QlMh) candidateIntervals.b(v);
				candidates[v] = interval;
				transitions[v] = new ulb3(part, cell, entrance.PYA8(), interval, entrance.VYAw(), side, depth);
				JleK best = existing[v];
				if (best != null)
				{
					maxCosts[v] = best.lYAQ() - entrance.lYAQ();
				}
				else
				{
					maxCosts[v] = double.MaxValue;
				}
			}
			if (costs != null && costs.Length >= candidates.Length)
			{
				Mqfm.b(costs, 0);
			}
			else
			{
				int size = costs == null ? 15 : costs.Length + 5;
				costs = new double[Math.Max(size, candidates.Length)];
			}
			bjNT(entrance, neighbor, candidates, transitions, segment, costs, maxCosts);
			for (int w = 0; w < candidates.Length; w++)
			{
				QlMh interval = candidates[w];
				double cost = entrance.lYAQ() + costs[w];
				JleK previous = existing[w];
				JleK next;
				if (previous == null)
				{
					next = new JleK(neighbor);
				}
				else
				{
					if (cost >= previous.lYAQ())
					{
						continue;
					}
					if (previous.PYA8().rYl0(interval))
					{
						next = previous;
						next.oYVR(null);
					}
					else
					{
						next = new JleK(neighbor);
					}
				}
				next.BYAa(entrance);
				next.EYAI(interval);
				next.DYAz(Math.Max(cost, entrance.lYAQ()));
				next.rYVO(transitions[w]);
				if (next.NYAy())
				{
					double estimate = Math.Max(EstimateDistance(next), SjN0(next, segment));
					next.NYVV(estimate);
					queue.b(next, cost + estimate);
					NotifyListeners(next, segment, lAtU.Updated);
				}
				else
				{
					next.dYAS(true);
					next.aYAZ(side);
					double estimate = Math.Max(EstimateDistance(next), SjN0(next, segment));
					next.NYVV(estimate);
					queue.a(next, cost + estimate);
					AddPropagation(next, entrance);
					NotifyListeners(next, segment, lAtU.Queued);
				}
				lqaY propagated = GetPropagations(entrance, neighbor, interval);
				if (propagated == null)
				{
					continue;
				}
				for (int k = 0; k < propagated.a(); k++)
				{
					JleK other = (JleK) propagated.b(k);
					if ((object) other == (object) next)
					{
						continue;
					}
					if (other.lYAQ() > cost && queue.a(other))
					{
						queue.b(other);
						other.dYAS(false);
					}
				}
			}
		}
		/// <summary>
		/// Stores the propagated entrance at the cell of the entrance it was propagated from. </summary>
		private void AddPropagation(JleK propagated, JleK origin)
		{
			wlMu originCell = origin.HYAt;
			Bqwq map = originCell.EYlx();
			if (map == null)
			{
				map = new Bqwq();
				cellsWithPropagations.Add(originCell);
				originCell.uYlg(map);
			}
			wlMu targetCell = propagated.HYAt;
			lqaY list = (lqaY) map.get_Item(targetCell);
			if (list == null)
			{
				list = new lqaY();
				map.set_Item(targetCell, list);
			}
			list.a(propagated);
		}
		/// <summary>
		/// Returns the set of entrances that were propagated from the given entrance for the specified node or <code>null</code>,
		/// if no such entrance exists. </summary>
		private lqaY GetPropagations(JleK entrance, wlMu neighbor, QlMh interval)
		{
			Bqwq map = entrance.HYAt.EYlx();
			if (map == null)
			{
				return null;
			}
			lqaY list = (lqaY) map.get_Item(neighbor);
			if (list == null)
			{
				return null;
			}
			lqaY result = new lqaY();
			for (int i = 0; i < list.a(); i++)
			{
				JleK propagated = (JleK) list.b(i);
				if (!propagated.PYA8().jYl9(interval))
				{
					continue;
				}
				result.a(propagated);
			}
			return result;
		}
		/// <summary>
		/// Returns the "best" (i.e. shortest) propagated entrance for
		/// the given entrance for the specified node or <code>null</code>, if no
		/// such entrance exists. </summary>
		private JleK GetBestPropagation(JleK entrance, wlMu neighbor, QlMh interval)
		{
			lqaY list = GetPropagations(entrance, neighbor, interval);
			if (list == null)
			{
				return null;
			}
			JleK best = null;
			for (int i = 0; i < list.a(); i++)
			{
				JleK candidate = (JleK) list.b(i);
				if (best == null)
				{
					best = candidate;
					continue;
				}
				else if (!(best.lYAQ() > candidate.lYAQ()))
				{
					continue;
				}
				best = candidate;
			}
			return best;
		}
		/// <summary>
		/// Sums up the costs the stages assign to the given intervals and reduces the remaining
		/// maximum costs accordingly. Stops early when all maximum costs are used up. </summary>
		protected virtual void bjNT(JleK entrance, wlMu neighbor, QlMh[] intervals, ulb3[] transitions, DlNB segment, double[] resultCosts, double[] remainingCosts)
		{
			if (stageCosts == null || stageCosts.Length < intervals.Length)
			{
				int size = stageCosts == null ? 15 : stageCosts.Length + 5;
				stageCosts = new double[Math.Max(size, intervals.Length)];
			}
			for (int l = 0; l < XYlL().get_Count(); l++)
			{
				Mqfm.b(stageCosts, 0);
				((qAoN) XYlL().get_Item(l)).VjNF(entrance, neighbor, intervals, transitions, stageCosts, remainingCosts);
				bool exhausted = true;
				for (int n = 0; n < intervals.Length; n++)
				{
					resultCosts[n] += stageCosts[n];
					if (remainingCosts[n] != double.MaxValue)
					{
						remainingCosts[n] -= stageCosts[n];
						if (remainingCosts[n] <= 0)
						{
							remainingCosts[n] = 0;
							continue;
						}
						exhausted = false;
						continue;
					}
					exhausted = false;
				}
				if (exhausted)
				{
					return;
				}
			}
		}
		/// <summary>
		/// Sums up the distance estimates the stages give for the given entrance. </summary>
		protected virtual double SjN0(JleK entrance, DlNB segment)
		{
			double sum = 0;
			qAoN stage = null;
			for (int i = 0; i < XYlL().get_Count(); i++)
			{
				stage = (qAoN) XYlL().get_Item(i);
				sum += stage.SjN0(entrance);
			}
			return sum;
		}
		/// <summary>
		/// Returns the common border of the two given cells. </summary>
		internal static QlMh b(wlMu first, wlMu second)
		{
			double h = Math.Max(second.Ajs6(), first.Ajs6());
			double e = Math.Min(second.rjse(), first.rjse());
			double f = Math.Max(second.ojsB(), first.ojsB());
			double g = Math.Min(second.sjsb(), first.sjsb());
			return new QlMh(h, f, e, g);
		}

		/// <summary>
		/// Compute the side on which the given nodes touch. </summary>
		internal static hqSe a(wlMu first, wlMu second)
		{
			double e = Math.Max(first.Ajs6(), second.Ajs6());
			double f = Math.Min(first.rjse(), second.rjse());
			double g = Math.Max(first.ojsB(), second.ojsB());
			double h = Math.Min(first.sjsb(), second.sjsb());
			if (Math.Abs(e - f) <= Math.Abs(g - h))
			{
				if (Math.Abs(e - second.Ajs6()) < 1e-06)
				{
					return hqSe.Right;
				}
				return hqSe.Left;
			}
			else if (Math.Abs(g - second.ojsB()) < 1e-06)
			{
				return hqSe.Down;
			}
			return hqSe.Up;
		}
		internal static hqSe a(JleK entrance, wlMu neighbor)
		{
			return a(entrance.HYAt, neighbor);
		}

		/// <summary>
		/// Creates a path that runs back from the given entrance to its start. </summary>
		internal static Path a(JleK entrance)
		{
			if (entrance == null)
			{
				return null;
			}
			oqwb visited = new oqwb();
			qqOh entrances = new qqOh();
			JleK current = entrance;
			visited.Add(current);
			while (current != null)
			{
				entrances.bqOR(current);
				current = current.sYAs();
				if (!visited.Add(current))
				{
					return null;
				}
			}
			return new Path((IList<object>)entrances, entrance.lYAQ());
		}

		internal virtual Object IYhH()
		{
			return null;
		}

		[Conditional("TEST")]
		internal virtual void YYhA(JleK e, JleK f, List<JleK> g, List<JleK> h, DlNB i, int[] j, int k, bool l)
		{
		}
		internal virtual IList<object> aYhV()
		{
			return null;
		}
		internal virtual bool HYhq(DlNB segment, bool flag)
		{
			return false;
		}

		/// <summary>
		/// Abstract base class for deadline timer objects. </summary>
		internal abstract class UlNR
		{
			private long counter;

			/// <summary>
			/// Returns whether deadline has expired. </summary>
			/// <returns> whether deadline has expired. </returns>
			protected abstract bool bYhl(long p0);

			/// <summary>
			/// Increments deadline counter and returns whether deadline has expired. </summary>
			/// <returns> whether deadline has expired. </returns>
			public virtual bool b()
			{
				counter++;
				return bYhl(counter);
			}

			/// <summary>
			/// Returns current value of deadline counter. </summary>
			/// <returns> current value of deadline counter. </returns>
			public virtual long c()
			{
				return counter;
			}
		}

		/// <summary>
		/// Deadline timer that checks the clock only every few calls. </summary>
		internal class xlNP : UlNR
		{
			private long nextCheck;
			private long lastCheckTime;
			private long startTime;
			private long deadlineTime;
			private readonly long duration;
			private long lastCheck;
			private int minWait = 10;
			private long checkStep = 50;

			internal xlNP(long start, long end)
			{
				nextCheck = checkStep;
				lastCheckTime = startTime = start;
				deadlineTime = end;
				duration = end - start;
			}

			protected override bool bYhl(long count)
			{
				if (count == nextCheck)
				{
					lastCheck = count;
					long now = gqw7.d();
					long elapsed = now - lastCheckTime;
					long wait = Math.Max(minWait, (deadlineTime - now) / 2);
					if (elapsed != 0)
					{
						checkStep = Math.Max(1, gqw7.c((((double) wait) / (double) elapsed) * checkStep));
					}
					else
					{
						checkStep *= wait;
					}
					nextCheck = count + checkStep;
					lastCheckTime = now;
					if (now >= deadlineTime)
					{
						deadlineTime = now + duration;
						return true;
					}
					return false;
				}
				return false;
			}

			public virtual long a()
			{
				return gqw7.d() - startTime;
			}
		}

		/// <summary>
		/// Deadline that never expires. </summary>
		internal class DlN9 : UlNR
		{
			protected override bool bYhl(long count)
			{
				return false;
			}
		}
	}
}
