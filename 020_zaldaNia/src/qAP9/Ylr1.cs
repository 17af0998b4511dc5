/*
 * Places node and edge labels on a graph. It builds one info object per label that holds the
 * label's candidate positions, optionally drops candidates that overlap nodes or edge paths, and
 * then passes the infos to a subclass's abstract Label overload. The public entry points are
 * ApplyLayout, Label(graph, key) and Label(graph, nodeLabels, edgeLabels), and each of them ends
 * in RunLabeling. Per-run state (Slrb and newNodesHelper) is created during a run and cleared in a
 * finally block, so it exists only while RunLabeling executes. The boolean flags behind the paired
 * getter and setter methods decide which labels are excluded and which pruning passes run.
 */
using System;

namespace qAP9
{
	public abstract class Ylr1 : nAvr
	{
		[NotNull]
		public static readonly dhhX<object> Dlrm = new dhhX<object>(typeof(Ylr1), "LabelingBase", "LabelModelDpKey");
		[NotNull]
		private static readonly ThhK<bool> AbstractLabelingAlgorithmNodeSizeCheckedDpKey = new ThhK<bool>(typeof(Ylr1), "LabelingBase", "AbstractLabelingAlgorithmNodeSizeCheckedDpKey");

		/// <summary>
		/// Reference rectangle passed to the label model in every IsGeometryPreserving probe.
		/// </summary>
		private static readonly eAYX DefaultSupportingLabelPositions = new RAYx(0d, 0d, 30d, 30d);

		/// <summary>
		/// Sample geometries that IsGeometryPreserving converts to an anchor and back; the model
		/// must reproduce every one of them.
		/// </summary>
		private static readonly nhmK[] nodePlacementSituation = new nhmK[] {new nhmK(15d, 5d, 30d, 10d, 1d, 0d), new nhmK(-15d, -15d, 100d, 30d, 0.5, 0.5), new nhmK(50d, 90d, 40d, 15d, 0d, -1d)};

		private aV4M candidateEvaluator;
		private bool considerAllEdgeLabelsEnabled;
		private bool autoFlippingEnabled;
		private bool collectPlaceableLabels;
		private bool completelyGeneric;
		private bool findReferencePoints;
		private bool considerFixedLabelsEnabled;
		private object conceptualData;
		/// <summary>
		/// Written only by the aYuM setter: true after a non-null evaluator is assigned, false
		/// after null.
		/// </summary>
		internal bool vlr2;
		/// <summary>
		/// Built at the start of a run only when the graph has a provider under LlQv.KlQe. Klr5
		/// uses it for ancestor walks, and RunLabeling's finally block releases it with TjeK.
		/// </summary>
		internal klQi Slrb;
		/// <summary>
		/// Filled by StorePlaceableCandidates when IlrM is set. Later runs clear and reuse it, and
		/// EYu8 returns it.
		/// </summary>
		internal qqOh vlri;
		internal bool IlrM;
		private bool enforceNonOverlappingNodeLabels;
		/// <summary>
		/// Cache shared by ComputeNodeDistances and JVSx.a. Nodes map to a true marker and edges
		/// map to a four-slot distance array.
		/// </summary>
		private XqXT newNodesHelper;
		/// <summary>
		/// Defaults to true. When false, CreateLabelInfos excludes every node label.
		/// </summary>
		private bool considerPathOccurrenceEnabled = true;
		/// <summary>
		/// Defaults to true. When false, every edge label is excluded and no distances are
		/// computed.
		/// </summary>
		private bool labelCandidatePreferredPlacementEnabled = true;

		public Ylr1() : base(null)
		{
			candidateEvaluator = null;
			conceptualData = null;
			// Default evaluator, so PjEX consults tlRf unless aYuM is later changed.
			candidateEvaluator = new tlRf();
		}

		[CanBeNull]
		public virtual aV4M aYuM
		{
			get
			{
				return candidateEvaluator;
			}
			set
			{
				this.candidateEvaluator = value;
				if (value == null)
				{
					vlr2 = false;
				}
				else
				{
					vlr2 = true;
				}
			}
		}

		public virtual bool pYuc()
		{
			return findReferencePoints;
		}

		public virtual void oYud(bool c)
		{
			findReferencePoints = c;
		}

		public virtual bool nYug()
		{
			return completelyGeneric;
		}

		public virtual void BYu5(bool c)
		{
			completelyGeneric = c;
		}

		public virtual bool TjC2()
		{
			return autoFlippingEnabled;
		}

		public virtual void VjCb(bool c)
		{
			autoFlippingEnabled = c;
		}

		public virtual bool jjCM()
		{
			return considerAllEdgeLabelsEnabled;
		}

		public virtual void EjCN(bool c)
		{
			considerAllEdgeLabelsEnabled = c;
		}

		public virtual bool qYuW()
		{
			return considerPathOccurrenceEnabled;
		}

		public virtual void JYuX(bool c)
		{
			considerPathOccurrenceEnabled = c;
		}

		public virtual bool WYuK()
		{
			return labelCandidatePreferredPlacementEnabled;
		}

		public virtual void uYuC(bool c)
		{
			labelCandidatePreferredPlacementEnabled = c;
		}

		[CanBeNull]
		public virtual object CYur
		{
			get
			{
				return conceptualData;
			}
			set
			{
				this.conceptualData = value;
			}
		}

		public virtual bool Bjaw()
		{
			return enforceNonOverlappingNodeLabels;
		}

		public virtual void VjaZ(bool c)
		{
			enforceNonOverlappingNodeLabels = c;
		}

		/// <summary>
		/// Runs fjMc on the graph first when it is set, so labeling works on the geometry fjMc
		/// produced. It then labels with the conceptualData key.
		/// </summary>
		public override void ApplyLayout([NotNull] LqyC graph)
		{
			if (fjMc != null)
			{
				fjMc.ApplyLayout(graph);
			}
			Label(graph, (object)null);
		}

		internal abstract void Label(LqyC g, hVSi[] labels);

		private void PrepareGraph(LqyC graph)
		{
			VlAI.a(graph);
		}

		/// <summary>
		/// A null key falls back to conceptualData (CYur). The provider under the resulting key
		/// becomes the selection; if the graph returns null for it, selection excludes no label.
		/// </summary>
		public virtual void Label([NotNull] LqyC graph, [CanBeNull] object key = null)
		{
			if (key == null)
			{
				key = conceptualData;
			}

			this.RunLabeling(graph, graph.ijb7(key));
		}

		/// <summary>
		/// The order of steps matters: prepare the graph, create Slrb, build the infos, call the
		/// subclass, store the candidates, then optionally run njCd.
		/// </summary>
		private void RunLabeling(LqyC graph, IDataProvider selection)
		{
			if (graph.ijb7(AbstractLabelingAlgorithmNodeSizeCheckedDpKey) == null)
			{
				this.PrepareGraph(graph);
			}

			try
			{
				if (graph.ijb7(LlQv.KlQe) != null)
				{
					Slrb = new klQi(graph);
				}

				hVSi[] labels = this.CreateLabelInfos(graph, selection);
				// The subclass runs only if some info reports c() false. With no labels, or with
				// every info reporting true, the run stops here.
				if (ContainsPlaceableLabels(labels))
				{
					Label(graph, labels);
					// Runs after the subclass, so vlri holds the candidate lists in the state the
					// subclass left them.
					this.StorePlaceableCandidates(labels);
					// njCd runs only when completelyGeneric is set and khli.thld returns false for
					// the graph.
					if (!khli.thld(graph) && completelyGeneric)
					{
						njCd(graph, selection, labels.Length);
					}
				}
			}
			finally
			{
				// Because this is in finally, vYun returns null outside a run even when labeling
				// throws.
				newNodesHelper = null;
				if (Slrb != null)
				{
					Slrb.TjeK();
					Slrb = null;
				}
			}
		}

		/// <summary>
		/// Returns true at the first info whose c() is false. An empty array returns false.
		/// </summary>
		private static bool ContainsPlaceableLabels(hVSi[] labels)
		{
			for (int c = 0; c < labels.Length; c++)
			{
				if (!labels[c].c())
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Every listed label maps to one shared marker, so SelectionFilter selects exactly those
		/// labels, and all other labels are excluded from this run. Items must be gAYd and PAYe
		/// respectively, or the casts throw. Listing a label twice only rewrites the same marker.
		/// </summary>
		public virtual void Label([NotNull] LqyC graph, [NotNull] qqOh nodeLabels, [NotNull] qqOh edgeLabels)
		{
			Bqwq labelModel = new Bqwq();
			object placed = new object();
			for (WVYw nodesCursor = nodeLabels.Cursor(); nodesCursor.vj5N(); nodesCursor.fj57())
			{
				gAYd nodeLabel = (gAYd)nodesCursor.sj55;
				labelModel.set_Item(nodeLabel, placed);
			}

			for (WVYw edgesCursor = edgeLabels.Cursor(); edgesCursor.vj5N(); edgesCursor.fj57())
			{
				PAYe edgeLabel = (PAYe)edgesCursor.sj55;
				labelModel.set_Item(edgeLabel, placed);
			}

			IDataProvider model = new Ylr1.SelectionFilter(labelModel);

			this.RunLabeling(graph, model);
		}

		internal virtual XqXT vYun()
		{
			return newNodesHelper;
		}

		/// <summary>
		/// Picks the first dVQP setting from labelCount = yAmf() + vAmy() + e, where e is the
		/// number of infos: above 5000 gives 20, above 1000 gives 10, and anything else gives 5.
		/// For example, 800 + 1200 + 100 = 2100 selects 10. Exactly 1000 selects 5 because the
		/// comparisons are strict.
		/// </summary>
		internal virtual void njCd(LqyC c, IDataProvider d, int e)
		{
			dVQP tp = new dVQP();
			int labelCount = c.yAmf() + c.vAmy() + e;
			if (labelCount > 5000)
			{
				tp.c(20d);
			}
			else if (labelCount > 1000)
			{
				tp.c(10d);
			}
			else
			{
				tp.c(5d);
			}
			tp.b(35d);
			tp.a(5d);
			tp.c(true);
			tp.d(true);
			tp.b(false);
			tp.a(c, d);
		}

		/// <summary>
		/// True when the label region matches the node bounds by nhmK.Jhma within 0.001 and the
		/// label's model fails IsGeometryPreserving. Unless findReferencePoints is set,
		/// CreateLabelInfos excludes such a label.
		/// </summary>
		private static bool CoversNode(vAxE bounds, gAYd label)
		{
			return nhmK.Jhma(new nhmK(bounds), label.CjeS, 0.001) && !IsGeometryPreserving(label.hjez);
		}

		/// <summary>
		/// mq4W models pass at once. Any other model is probed with each sample: GjEb derives an
		/// anchor from the sample and the reference rectangle, HjEM turns that anchor back into a
		/// region, and Jhma must accept the sample against that region within tolerance 1. The
		/// first sample that fails returns false.
		/// </summary>
		private static bool IsGeometryPreserving(uq4l model)
		{
			if (model is mq4W)
			{
				return true;
			}

			for (int i = 0; i < nodePlacementSituation.Length; i++)
			{
				object labelAnchor = model.GjEb(nodePlacementSituation[i], DefaultSupportingLabelPositions);
				nhmK overlapArea = model.HjEM(nodePlacementSituation[i].lj5o, DefaultSupportingLabelPositions, labelAnchor);
				if (!nhmK.Jhma(nodePlacementSituation[i], overlapArea, 1d))
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Builds one array with node-label infos first and edge-label infos after, using k as both
		/// the array index and the info id. CountLabels sizes the array, so the labels must not
		/// change between that count and these loops. Otherwise k runs past the end or leaves null
		/// slots.
		/// </summary>
		private hVSi[] CreateLabelInfos(LqyC graph, IDataProvider selection)
		{
			IDataProvider labelModel = graph.ijb7(Ylr1.Dlrm);
			hVSi[] labels = new hVSi[CountLabels(graph)];
			int k = 0;

			for (gqJh nodesCursor = graph.Vjbm(); nodesCursor.vj5N(); nodesCursor.fj57())
			{
				rAp6 node = nodesCursor.qjnJ;
				vAxE bounds = graph.QjaU(node);
				gAYd[] nodeLabels = graph.bjL5(node);
				for (int j = 0; j < nodeLabels.Length; j++)
				{
					labels[k] = new iVQr(k, nodeLabels[j]);
					nhmK region = nodeLabels[j].CjeS;
					bool excluded;
					// A node label is excluded when considerPathOccurrenceEnabled is false, when
					// it covers its node with a failing model while findReferencePoints is off,
					// when a selection exists and rejects it, or when its region has non-positive
					// Aj2A or Vj2V.
					if (!considerPathOccurrenceEnabled
						|| (!findReferencePoints && CoversNode(bounds, nodeLabels[j]))
						|| (selection != null && !selection.GetBool(nodeLabels[j]))
						|| region.Aj2A <= 0d)
					{
						excluded = true;
					}
					else
					{
						excluded = region.Vj2V <= 0d;
					}
					labels[k].a(excluded);

					uq4l anchor = labelModel == null ? null : (uq4l)labelModel.Get(nodeLabels[j]);
					// Excluded labels still get candidates; the excluded flag is passed along to
					// SVQL.a.
					qqOh result = SVQL.a(graph, node, nodeLabels[j], anchor, excluded);
					labels[k].a(result);
					k++;
				}
			}

			// Created fresh for each run, before the edge loop that passes it to
			// ComputeEdgeDistances and JVSx.a.
			newNodesHelper = uhOT.ahOd();
			for (fqJR edgesCursor = graph.Cjbp(); edgesCursor.vj5N(); edgesCursor.fj57())
			{
				zaldaNia.Algorithms.Edge edge = edgesCursor.SjnK;
				PAYe[] edgeLabels = graph.bjL5(edge);
				for (int i = 0; i < edgeLabels.Length; i++)
				{
					labels[k] = new gVS2(k, edgeLabels[i]);
					nhmK region = edgeLabels[i].CjeS;
					bool excluded;
					// Same rules as for node labels, with labelCandidatePreferredPlacementEnabled
					// as the switch and no node-cover test.
					if (!labelCandidatePreferredPlacementEnabled
						|| (selection != null && !selection.GetBool(edgeLabels[i]))
						|| region.Aj2A <= 0d)
					{
						excluded = true;
					}
					else
					{
						excluded = region.Vj2V <= 0d;
					}
					labels[k].a(excluded);

					DqSw ecdes = labelModel == null ? null : (DqSw)labelModel.Get(edgeLabels[i]);
					// Distances for both end nodes must be in the cache before JVSx.a reads it.
					// Nodes shared by several edges are computed only once.
					if (labelCandidatePreferredPlacementEnabled)
					{
						this.ComputeEdgeDistances(graph, edge, newNodesHelper, selection);
					}
					qqOh result = JVSx.a(graph, edge, edgeLabels[i], ecdes, excluded, considerFixedLabelsEnabled, enforceNonOverlappingNodeLabels, newNodesHelper);
					labels[k].a(result);
					k++;
				}
			}

			// Both pruning passes need every candidate to exist first. The flip pass runs before
			// the edge-path pass.
			if (autoFlippingEnabled)
			{
				oYus(graph, labels);
			}
			if (considerAllEdgeLabelsEnabled)
			{
				WYua(graph, labels);
			}
			return labels;
		}

		private void ComputeEdgeDistances(LqyC graph, zaldaNia.Algorithms.Edge edge, XqXT distances, IDataProvider selection)
		{
			this.ComputeNodeDistances(graph, edge.Source, selection, distances);
			this.ComputeNodeDistances(graph, edge.Target, selection, distances);
		}

		/// <summary>
		/// Fills the distance slots of every labeled edge at the node. Each slot uses labelCount,
		/// the node's total of qualifying labels across all of its edges.
		/// </summary>
		private void ComputeNodeDistances(LqyC graph, rAp6 node, IDataProvider selection, XqXT distances)
		{
			// A processed node already holds the true marker, so each node is handled at most once
			// per run.
			if (distances.Get(node) != null)
			{
				return;
			}

			int labelCount = CountOwnedLabels(graph, node, selection);
			int nodeOffset = 0;
			// An EApx() of 0 or 1 gives no offsets. For example, 4 gives nodeOffset 40 and
			// edgeOffset 8.
			if (node.EApx() > 1)
			{
				nodeOffset = node.EApx() * 10;
			}
			double distanceNode = nodeOffset;
			int edgeOffset = 0;
			if (node.EApx() > 1)
			{
				edgeOffset = node.EApx() * 2;
			}
			double distanceEdge = edgeOffset;

			for (fqJR edgesCursor = node.QApv(); edgesCursor.vj5N(); edgesCursor.fj57())
			{
				zaldaNia.Algorithms.Edge edge = edgesCursor.SjnK;
				PAYe[] edgeLabels = graph.tj2G(edge);
				if (edgeLabels == null || edgeLabels.Length == 0)
				{
					continue;
				}

				// Each labeled edge has one array in the cache. Slots 0 and 1 are written from its
				// source node, and slots 2 and 3 from its target node.
				double[] ds = (double[])distances.Get(edge);
				if (ds == null)
				{
					ds = new double[4];
					distances.Set(edge, ds);
				}

				double coff = a(graph, edge);
				bool sourceNode = (object)edge.Source == (object)node;
				for (int i = 0; i < edgeLabels.Length; ++i)
				{
					PAYe label = edgeLabels[i];
					YlRY owner = label.mj2H;
					if (owner == null)
					{
						continue;
					}
					if (selection != null && !selection.GetBool(label))
					{
						continue;
					}

					// Example with labelCount 3, EApx() 4 and coff 1000: slot 0 gets 50*3*0.5 + 8
					// = 83, and slot 1 gets max(150, 200) + 40 = 240.
					if (sourceNode)
					{
						if (owner.KjfB() || owner.AjfM())
						{
							if (owner.AjfM() && !owner.KjfB())
							{
								ds[0] = 50d * labelCount * 0.5 + distanceEdge;
							}
							else
							{
								ds[1] = 100d * labelCount * 0.5;
								ds[1] = System.Math.Max(ds[1], coff * 0.2);
								ds[1] += distanceNode;
							}
						}
					}
					else if (owner.Sjfb() || owner.sjf7())
					{
						if (owner.sjf7() && !owner.Sjfb())
						{
							ds[2] = 50d * labelCount * 0.5 + distanceEdge;
						}
						else
						{
							ds[3] = 100d * labelCount * 0.5;
							ds[3] = System.Math.Max(ds[3], coff * 0.2);
							ds[3] += distanceNode;
						}
					}
				}
			}

			// Marks the node as done even when none of its edges had labels.
			distances.Set(node, (object)true);
		}

		/// <summary>
		/// Sums bjxM() over every element of the hja6 iterator for the edge; no elements gives 0.
		/// ComputeNodeDistances uses 0.2 of this sum as a lower bound.
		/// </summary>
		internal static double a(LqyC A_0, zaldaNia.Algorithms.Edge A_1)
		{
			mhpm outEdgeIterator = A_0.hja6(A_1);
			double coff = 0;
			ohmq c = outEdgeIterator.ShpT();
			while (true)
			{
				if (!c.vj5N())
				{
					break;
				}
				coff += c.xYv3.bjxM();
				c.fj57();
			}

			return coff;
		}

		/// <summary>
		/// Applies the same owner, selection and end tests as ComputeNodeDistances, so the two stay
		/// consistent.
		/// </summary>
		private static int CountOwnedLabels(LqyC graph, rAp6 node, IDataProvider selection)
		{
			int c = 0;
			for (fqJR edgesCursor = node.QApv(); edgesCursor.vj5N(); edgesCursor.fj57())
			{
				zaldaNia.Algorithms.Edge edge = edgesCursor.SjnK;
				PAYe[] edgeLabels = graph.tj2G(edge);
				if (edgeLabels == null)
				{
					continue;
				}

				bool sourceNode = (object)edge.Source == (object)node;
				for (int i = 0; i < edgeLabels.Length; ++i)
				{
					PAYe label = edgeLabels[i];
					YlRY owner = label.mj2H;
					if (owner == null)
					{
						continue;
					}
					if (selection != null && !selection.GetBool(label))
					{
						continue;
					}

					if (sourceNode)
					{
						if (owner.KjfB() || owner.AjfM())
						{
							c++;
						}
					}
					else if (owner.Sjfb() || owner.sjf7())
					{
						c++;
					}
				}
			}
			return c;
		}

		/// <summary>
		/// Combines every node's bounds, wrapped in Alrf, with every candidate of each non-excluded
		/// info whose Aj2A and Vj2V are both positive. lAu0.MAu6 hands pairs from that collection
		/// to a Klr5, which records overlapping candidates. Marked candidates are then removed only
		/// when their VjD7() is positive.
		/// </summary>
		internal virtual void oYus(LqyC c, hVSi[] d)
		{
			qqOh storage = new qqOh();
			for (gqJh nodesCursor = c.Vjbm(); nodesCursor.vj5N(); nodesCursor.fj57())
			{
				storage.Add(new Ylr1.Alrf(c.QjaU(nodesCursor.qjnJ), nodesCursor.qjnJ));
			}

			for (int i = 0; i < d.Length; i++)
			{
				if (d[i].c())
				{
					continue;
				}
				for (WVYw cursor = d[i].b().Cursor(); cursor.vj5N(); cursor.fj57())
				{
					dq4m label = (dq4m)cursor.sj55;
					if (label.Aj2A > 0d && label.Vj2V > 0d)
					{
						storage.Add(label);
					}
				}
			}

			CAMh overlapping = uhOT.ehOg();
			lAu0.MAu6(storage, new Ylr1.Klr5(c, Slrb, overlapping));

			for (int dj = 0; dj < d.Length; dj++)
			{
				if (d[dj].c())
				{
					continue;
				}
				qqOh lc = d[dj].b();
				for (HhGx ref1 = lc.kqOD; ref1 != null; ref1 = ref1.ShGg())
				{
					dq4m dlabel = (dq4m)ref1.AhGX;
					if (dlabel.VjD7() > 0d && overlapping.GetBool(dlabel))
					{
						lc.WqOM(ref1);
					}
				}
			}
		}

		/// <summary>
		/// Like oYus, but it tests candidates against wrapped path elements of every edge using
		/// Olrr. Marked candidates are removed only when their KjDd() is positive.
		/// </summary>
		internal virtual void WYua(LqyC c, hVSi[] d)
		{
			qqOh copyDesc = new qqOh();
			for (int i = 0; i < d.Length; i++)
			{
				if (d[i].c())
				{
					continue;
				}
				for (WVYw cursor = d[i].b().Cursor(); cursor.vj5N(); cursor.fj57())
				{
					dq4m label = (dq4m)cursor.sj55;
					if (label.Aj2A > 0d && label.Vj2V > 0d)
					{
						copyDesc.Add(label);
					}
				}
			}

			for (fqJR edgesCursor = c.Cjbp(); edgesCursor.vj5N(); edgesCursor.fj57())
			{
				// Each AA4F from VlAI.YlVF is wrapped in tlr8 so Olrr knows which edge it belongs
				// to.
				for (ohmq cpc = VlAI.YlVF(c, edgesCursor.SjnK).ShpT(); cpc.vj5N(); cpc.fj57())
				{
					AA4F copy = cpc.xYv3;
					copyDesc.Add(new Ylr1.tlr8(copy, edgesCursor.SjnK));
				}
			}

			CAMh overlapping = uhOT.ehOg();
			// collectPlaceableLabels acts here as Olrr's same-group exemption switch.
			lAu0.MAu6(copyDesc, new Ylr1.Olrr(c, collectPlaceableLabels, overlapping));

			for (int dj = 0; dj < d.Length; dj++)
			{
				if (d[dj].c())
				{
					continue;
				}
				qqOh lc = d[dj].b();
				for (HhGx ref1 = lc.kqOD; ref1 != null; ref1 = ref1.ShGg())
				{
					dq4m dlabel = (dq4m)ref1.AhGX;
					if (dlabel.KjDd() > 0d && overlapping.GetBool(dlabel))
					{
						lc.WqOM(ref1);
					}
				}
			}
		}

		/// <summary>
		/// Uses the same bjL5 lookups as CreateLabelInfos, so the count matches the number of infos
		/// created.
		/// </summary>
		private static int CountLabels(LqyC graph)
		{
			int c = 0;
			for (gqJh nodesCursor = graph.Vjbm(); nodesCursor.vj5N(); nodesCursor.fj57())
			{
				c += graph.bjL5(nodesCursor.qjnJ).Length;
			}
			for (fqJR edgesCursor = graph.Cjbp(); edgesCursor.vj5N(); edgesCursor.fj57())
			{
				c += graph.bjL5(edgesCursor.SjnK).Length;
			}
			return c;
		}

		/// <summary>
		/// Without an evaluator, every candidate scores 1.0.
		/// </summary>
		public virtual double PjEX([NotNull] dq4m candidate)
		{
			if (candidateEvaluator != null)
			{
				return candidateEvaluator.PjEX(candidate);
			}
			return 1.0;
		}

		internal virtual qqOh EYu8()
		{
			return vlri;
		}

		internal virtual bool lYuf()
		{
			return IlrM;
		}

		internal virtual void pYuw(bool c)
		{
			this.IlrM = c;
		}

		/// <summary>
		/// Does nothing unless IlrM is set through pYuw. It copies the candidates of every info,
		/// excluded ones included, into vlri, clearing the previous contents instead of replacing
		/// the list.
		/// </summary>
		private void StorePlaceableCandidates(hVSi[] labels)
		{
			if (!IlrM)
			{
				return;
			}

			if (vlri != null)
			{
				vlri.Clear();
			}
			else
			{
				vlri = new qqOh();
			}

			for (int j = 0; j < labels.Length; j++)
			{
				for (WVYw cursor = labels[j].b().Cursor(); cursor.vj5N(); cursor.fj57())
				{
					vlri.Add(cursor.sj55);
				}
			}
		}

		public virtual bool AYuy()
		{
			return collectPlaceableLabels;
		}

		public virtual void yYuS(bool c)
		{
			this.collectPlaceableLabels = c;
		}

		/// <summary>
		/// Selects exactly the objects that have a non-null entry in the map.
		/// </summary>
		private sealed class SelectionFilter : DataProviderBase
		{
			private readonly Bqwq selection;

			public SelectionFilter(Bqwq c)
			{
				this.selection = c;
			}

			public override bool GetBool(object c)
			{
				return selection.get_Item(c) != null;
			}
		}

		/// <summary>
		/// Pair callback for the node-overlap pass. It marks a candidate that meets a node's
		/// slightly shrunk bounds, unless the candidate lies inside a node on its own ancestor
		/// chain.
		/// </summary>
		internal class Klr5 : lAu0.wAuB
		{
			internal klQi SlrK;
			internal LqyC TlrC;
			private readonly khli abortHandler;
			private readonly CAMh overlapping;
			private int checkCountdown = 20;

			public Klr5(LqyC c, klQi d, CAMh e)
			{
				this.SlrK = d;
				this.TlrC = c;
				this.overlapping = e;
				this.abortHandler = khli.shl7(c);
			}

			public virtual void Ej2q(object c, object d)
			{
				// Because of the post-decrement, nYq9 is first called on the 21st pair and then on
				// every 21st pair after that.
				if (checkCountdown-- == 0)
				{
					abortHandler.nYq9();
					checkCountdown = 20;
				}

				dq4m label = null;
				rAp6 node = null;
				if (c is dq4m)
				{
					label = (dq4m)c;
				}
				else if (c is Alrf)
				{
					node = ((Alrf)c).ylrw;
				}

				if (d is dq4m)
				{
					label = (dq4m)d;
				}
				else if (d is Alrf)
				{
					node = ((Alrf)d).ylrw;
				}

				// Only a candidate paired with a node wrapper counts. When both arguments are of
				// one kind, the second one wins and the pair is ignored.
				if (label == null || node == null)
				{
					return;
				}

				// Shrinking by 0.001 per side keeps mere touching from counting. For example, x 10
				// and width 50 become 10.001 and 49.998, and a width below 0.002 becomes 0.
				vAxE newRegion = new vAxE(TlrC.nja3(node) + 0.001, TlrC.rjaO(node) + 0.001, System.Math.Max(0d, TlrC.rjam(node) - 0.002), System.Math.Max(0d, TlrC.Cjap(node) - 0.002));
				if (!nhmK.YhmL(label.FjDe, newRegion, 0d))
				{
					return;
				}

				if (label is Rlq1)
				{
					Rlq1 nodeLabel = (Rlq1)label;
					// Candidates whose fjDi() is true are never marked by this pass.
					if (nodeLabel.fjDi())
					{
						return;
					}
					if (SlrK != null && SlrK.vYUD(node))
					{
						eAYX bounds = TlrC.yj2l(node);
						vAxE region = nodeLabel.Oje4;
						// The walk starts at the label's own node, so a candidate lying inside
						// that node's yj2l bounds is kept. It then climbs the ancestors through
						// MYUt.
						for (rAp6 ancestor = TlrC.AjLW((gAYd)nodeLabel.Owner); ancestor != null; ancestor = SlrK.MYUt(ancestor))
						{
							if (ancestor == node && Encloses(bounds, region))
							{
								return;
							}
						}
					}
				}
				else if (label is Nq41)
				{
					if (SlrK != null && SlrK.vYUD(node))
					{
						Nq41 edgeLabel = (Nq41)label;
						zaldaNia.Algorithms.Edge owner = TlrC.AjLW((PAYe)edgeLabel.Owner);
						eAYX bounds = TlrC.yj2l(node);
						vAxE region = edgeLabel.Oje4;
						// Edge candidates start from the parents of the end nodes, so an end node
						// itself only exempts a candidate if it also appears as an ancestor.
						for (rAp6 ancestor = SlrK.MYUt(owner.Source); ancestor != null; ancestor = SlrK.MYUt(ancestor))
						{
							if (ancestor == node && Encloses(bounds, region))
							{
								return;
							}
						}
						for (rAp6 ancestor = SlrK.MYUt(owner.Target); ancestor != null; ancestor = SlrK.MYUt(ancestor))
						{
							if (ancestor == node && Encloses(bounds, region))
							{
								return;
							}
						}
					}
				}

				overlapping.SetBool(label, true);
			}

			/// <summary>
			/// Containment is inclusive, so a region that touches the bounds still counts as
			/// enclosed.
			/// </summary>
			private static bool Encloses(eAYX bounds, vAxE region)
			{
				return bounds.X <= region.X
					&& bounds.Y <= region.Y
					&& bounds.X + bounds.Aj2A >= region.X + region.Width
					&& bounds.Y + bounds.Vj2V >= region.Y + region.Height;
			}
		}

		/// <summary>
		/// Pair callback for the edge-path pass. It marks a candidate that meets a path element of
		/// some edge, subject to the group and own-edge exemptions.
		/// </summary>
		internal class Olrr : lAu0.wAuB
		{
			internal LqyC clra;
			internal bool qlrD;
			private readonly khli abortHandler;
			private readonly CAMh overlapping;
			private int checkCountdown = 20;

			internal Olrr(LqyC c, bool d, CAMh e)
			{
				this.qlrD = d;
				this.clra = c;
				this.overlapping = e;
				this.abortHandler = khli.shl7(c);
			}

			public virtual void Ej2q(object c, object d)
			{
				if (checkCountdown-- == 0)
				{
					abortHandler.nYq9();
					checkCountdown = 20;
				}

				dq4m label = null;
				Ylr1.tlr8 copy = null;
				if (c is dq4m)
				{
					label = (dq4m)c;
				}
				else if (c is tlr8)
				{
					copy = (tlr8)c;
				}

				if (d is dq4m)
				{
					label = (dq4m)d;
				}
				else if (d is tlr8)
				{
					copy = (tlr8)d;
				}

				if (label == null || copy == null)
				{
					return;
				}

				// With the switch on, a candidate of an edge label is not marked against an edge
				// that shares its non-null group value under Ulh1.ylh9 or Ulh1.qlhU.
				if (qlrD && copy.a() != null && label.Owner is PAYe)
				{
					zaldaNia.Algorithms.Edge edge = copy.a();
					IDataProvider groups = clra.ijb7(Ulh1.ylh9);
					object group = groups == null ? null : groups.Get(edge);
					if (group != null && group.Equals(groups.Get(clra.AjLW((PAYe)label.Owner))))
					{
						return;
					}

					groups = clra.ijb7(Ulh1.qlhU);
					group = groups == null ? null : groups.Get(edge);
					if (group != null && group.Equals(groups.Get(clra.AjLW((PAYe)label.Owner))))
					{
						return;
					}
				}

				// A candidate with fjDi() true is never marked against the paths of its own edge.
				if (label.fjDi() && label.Owner is PAYe && clra.AjLW((PAYe)label.Owner) == copy.a())
				{
					return;
				}

				// Otherwise the candidate is marked when nhmK.dhmD accepts its FjDe region against
				// the path element with tolerance 0.001.
				if (nhmK.dhmD(label.FjDe, copy, 0.001))
				{
					overlapping.SetBool(label, true);
				}
			}
		}

		/// <summary>
		/// Copy of a path element, built from its mjxT and djx6 values, that also keeps the edge it
		/// came from.
		/// </summary>
		internal class tlr8 : AA4F
		{
			internal zaldaNia.Algorithms.Edge UlrI;

			internal tlr8(AA4F c, zaldaNia.Algorithms.Edge d) : base(c.mjxT, c.djx6)
			{
				this.UlrI = d;
			}

			internal virtual zaldaNia.Algorithms.Edge a()
			{
				return UlrI;
			}
		}

		/// <summary>
		/// Copy of a node's bounds that carries the node, so Klr5 can recover the node from a pair.
		/// </summary>
		internal sealed class Alrf : vAxE
		{
			internal rAp6 ylrw;

			public Alrf(vAxE c, rAp6 d) : base(c.BAxN, c.cAx7, c.EhmX, c.rhmJ)
			{
				this.ylrw = d;
			}
		}
	}

}
