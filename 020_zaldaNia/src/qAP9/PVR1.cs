/*
 * Prepares and runs partial edge routing on a layout graph. The constructor moves the graph's port
 * constraint and port candidate providers aside with Backup, then builds an XVRR record for each
 * edge holding its chosen port candidates and its current first and last segment lengths.
 * RouteEdges installs temporary selection and constraint maps from a list of those records and may
 * add a dummy node around given bounds. It then hands the shared QVAM data to the LAzs router,
 * places labels when needed, and removes everything it added. e() restores the backed-up providers
 * and must be the last call, since it clears the graph reference.
 */
using System;
using System.Collections.Generic;
using zaldaNia.Algorithms;
using zaldaNia.Layout.Router.Polyline;

namespace qAP9
{
	internal class PVR1
	{
		private LqyC graph;
		private khli settings;
		private bool useCurrentPorts;
		private LAzs router;
		private QVAM routingData;
		/// <summary>
		/// Key under which RouteEdges registers its per-run selection map; both non-private
		/// constructors set it to dl7s.vl7z.
		/// </summary>
		private object selectionKey;
		private IDataProvider sourcePortConstraints;
		private IDataProvider sourcePortCandidates;
		private IDataProvider targetPortConstraints;
		private IDataProvider targetPortCandidates;
		private XqXT edgeInfos;
		private Bqwq storedProviders;
		private double margin;

		internal PVR1(LqyC layoutGraph, dl7s context, LAzs edgeRouter) : this(layoutGraph, context.sYRv(), context.RYRx(), edgeRouter)
		{
			selectionKey = dl7s.vl7z;
			// The router is configured once from this routingData; RouteEdges later reuses the
			// same object and only updates the per-run values.
			routingData = new QVAM(layoutGraph, (sbyte)context.Rjcy(), context.CjMj(), context.njM3(), context.EjzV());
			router.tjxX(routingData);
		}

		internal PVR1(LqyC layoutGraph, tlkJ options, LAzs edgeRouter) : this(layoutGraph, true, null, edgeRouter)
		{			
			selectionKey = dl7s.vl7z;
			// The fixed values 2 and true take the place of the values the other overload reads
			// from the context.
			routingData = new QVAM(layoutGraph, (sbyte)2, options.CjMj(), options.njM3(), true);
			router.tjxX(routingData);
		}

		/// <summary>
		/// Order matters: Backup reads and removes the providers before InitEdgeInfos runs, but the
		/// candidates are then read from the saved fields rather than from the graph, so b(Edge)
		/// still sees them.
		/// </summary>
		private PVR1(LqyC layoutGraph, bool currentPorts, khli configuration, LAzs edgeRouter)
		{
			this.graph = layoutGraph;
			this.useCurrentPorts = currentPorts;
			this.settings = configuration;
			this.storedProviders = new Bqwq();
			this.router = edgeRouter;
			// With no replacement, Backup removes the key from the graph; the provider is kept in
			// the field and in storedProviders so Restore can reinstate it.
			this.sourcePortConstraints = this.Backup(Ulh1.Wlhm);
			this.targetPortConstraints = this.Backup(Ulh1.Rlhp);
			this.sourcePortCandidates = this.Backup(LllN.dllK);
			this.targetPortCandidates = this.Backup(LllN.sllC);
			this.InitEdgeInfos();
		}

		internal virtual double c()
		{
			return margin;
		}

		internal virtual void a(double value)
		{
			margin = value;
		}

		internal virtual QVAM d()
		{
			return routingData;
		}

		private void InitEdgeInfos()
		{
			// Every edge present now gets a record; a(Edge) creates missing ones lazily later.
			this.edgeInfos = uhOT.ahOd();
			fqJR edges = this.graph.Cjbp();
			while (edges.vj5N())
			{
				Edge edge = edges.SjnK;
				this.edgeInfos.Set(edge, b(edge));
				edges.fj57();
			}
		}

		/// <summary> Simplifies the candidates of all edges that end at a group node of the specified graph.
		/// </summary>
		internal virtual void a(LqyC groupedGraph)
		{
			// Nothing happens unless klQi.LlQM accepts the graph. The queue starts with
			// grouping.aYUs(grouping.kYUL) and grows only through aYUs of nodes for which gYU8
			// holds, so descent stops at nodes that fail that test.
			if (klQi.LlQM(groupedGraph))
			{
				klQi grouping = new klQi(groupedGraph);
				Cqsf queue = grouping.aYUs(grouping.kYUL);
				while (!queue.kqOp())
				{
					rAp6 node = queue.GqsS();
					if (grouping.gYU8(node))
					{
						fqJR edges = node.QApv();
						while (edges.vj5N())
						{
							Edge edge = edges.SjnK;
							XVRR info = a(edge);
							// Both checks run independently, so a self-loop on the node is
							// simplified at both ends.
							if (edge.Source == node)
							{
								info.a(true);
							}
							if (edge.Target == node)
							{
								info.a(false);
							}
							edges.fj57();
						}
						queue.WqOY(grouping.aYUs(node));
					}
				}
				grouping.TjeK();
			}
		}

		internal virtual void a(Lqf3 infos, dl7s context, vAxE bounds, sbyte direction)
		{
			this.RouteEdges(context, infos, bounds, context.Xjgu(), context.mYRg(), direction, context.QYRX());
		}

		private void RouteEdges(dl7s context, Lqf3 infos, vAxE bounds, double distance, rAp6 sourceNode, sbyte direction, long duration)
		{
			// Both early exits happen before any temporary map is registered, so they need no
			// cleanup.
			if (infos == null || infos.rr())
			{
				return;
			}
			if (this.settings != null && this.settings.nYq9())
			{
				return;
			}
			// These maps exist only for this call and are removed and disposed at the end. The
			// original port constraint providers were already taken out by Backup, so overwriting
			// and later removing these keys loses nothing; e() brings the originals back.
			XqXT selection = this.graph.Cjb0();
			this.graph.ujeh(selectionKey, selection);
			XqXT sourceConstraints = this.graph.Cjb0();
			this.graph.ujeh(Ulh1.Wlhm, sourceConstraints);
			XqXT targetConstraints = this.graph.Cjb0();
			this.graph.ujeh(Ulh1.Rlhp, targetConstraints);
			IIterator infoCursor = infos.ri();
			while (infoCursor.HasNext())
			{
				XVRR info = (XVRR)infoCursor.Next();
				selection.SetBool(info.a(), true);
				this.StoreConstraint(info, sourceConstraints, true);
				this.StoreConstraint(info, targetConstraints, false);
			}
			IDataProvider nodeIds = this.graph.ijb7(LlQv.QlQB);
			IDataProvider parentIds = this.graph.ijb7(LlQv.ilQE);
			rAp6 dummyNode = null;
			// The dummy node covers the bounds plus the margin c() on every side: bounds at
			// (10,20) of size 100x50 with margin 5 give a 110x60 node placed at (5,15).
			if (this.routingData.k() && bounds != null)
			{
				dummyNode = this.graph.tjbA();
				if (nodeIds != null)
				{
					// NodeIdProvider gives a node without a stored id itself as its id;
					// ParentIdProvider places the dummy under the id of sourceNode, or under null
					// when sourceNode belongs to no graph.
					this.graph.ujeh(LlQv.QlQB, new NodeIdProvider(nodeIds));
					if (parentIds != null && sourceNode != null)
					{
						object parentId = sourceNode.Graph != null ? nodeIds.Get(sourceNode) : null;
						this.graph.ujeh(LlQv.ilQE, new ParentIdProvider(dummyNode, parentId, parentIds));
					}
				}
				double border = c();
				this.graph.Mjem(dummyNode, bounds.Width + border * 2.0, bounds.Height + border * 2.0);
				this.graph.Hje1(dummyNode, bounds.X - border, bounds.Y - border);
			}
			// Per-run values are written into the shared routingData just before routing; the cast
			// requires Lqf3 to implement IList<object>.
			this.routingData.a((System.Collections.Generic.IList<object>)infos);
			this.routingData.b(direction);
			this.routingData.a(duration);
			this.routingData.a(distance);
			if (context != null)
			{
				context.gjdh(this.router.bjxC());
			}
			this.router.njxJ(this.routingData, selection);
			// Labels are placed separately only when routingData.j() holds and the router is not
			// eVRg, either directly or as the inner router of a JAzt. All labels of the routed
			// edges are gathered into one set for a single labeling pass.
			if (this.routingData.j() && !UsesEdgeRouter())
			{
				oqwb labels = new oqwb();
				IIterator labelCursor = infos.ri();
				while (labelCursor.HasNext())
				{
					Edge edge = ((XVRR)labelCursor.Next()).a();
					PAYe[] edgeLabels = this.graph.tj2G(edge);
					if (edgeLabels != null)
					{
						int index = 0;
						while (index < edgeLabels.Length)
						{
							labels.Add(edgeLabels[index]);
							index++;
						}
					}
				}
				a(this.graph, (System.Collections.Generic.ISet<object>)labels);
			}
			// Cleanup mirrors the setup: the dummy is removed and the saved id providers are
			// reinstated under the same conditions that replaced them.
			if (dummyNode != null)
			{
				this.graph.ejbq(dummyNode);
				if (nodeIds != null)
				{
					this.graph.ujeh(LlQv.QlQB, nodeIds);
					if (parentIds != null && sourceNode != null)
					{
						this.graph.ujeh(LlQv.ilQE, parentIds);
					}
				}
			}
			// Keys are removed before their maps are disposed, so no key is left pointing at a
			// disposed map.
			this.graph.Ijbk(selectionKey);
			this.graph.Ijbk(Ulh1.Wlhm);
			this.graph.Ijbk(Ulh1.Rlhp);
			this.graph.Fjbv(selection);
			this.graph.Fjbv(sourceConstraints);
			this.graph.Fjbv(targetConstraints);
		}

		/// <summary>
		/// Falls back to the item itself when the wrapped provider has no id for it, so every item
		/// gets a non-null id.
		/// </summary>
		private sealed class NodeIdProvider : DataProviderBase
		{
            private readonly IDataProvider ids;
			public NodeIdProvider(IDataProvider ids)
			{
				this.ids = ids;
			}

			public override object Get(object item)
			{
				object id = ids.Get(item);
				if (id != null)
				{
					return id;
				}
				return item;
			}
		}

		/// <summary>
		/// Answers parentId only for the one node it was built for, compared by reference, and
		/// defers to the wrapped provider for every other item.
		/// </summary>
		private sealed class ParentIdProvider : DataProviderBase
		{
            private readonly rAp6 node;
            private readonly object parentId;
            private readonly IDataProvider fallback;
			public ParentIdProvider(rAp6 node, object parentId, IDataProvider fallback)
			{
				this.node = node;
				this.parentId = parentId;
				this.fallback = fallback;
			}

			public override object Get(object item)
			{
				if (item == (object)node)
				{
					return parentId;
				}
				return fallback.Get(item);
			}
		}

		/// <summary>
		/// True when the router is eVRg itself or a JAzt whose a() is an eVRg.
		/// </summary>
		private bool UsesEdgeRouter()
		{
			if (!(router is PVR1.eVRg))
			{
				if (router is JAzt)
				{
					return ((JAzt)router).a() is PVR1.eVRg;
				}
				return false;
			}
			return true;
		}

		/// <summary>
		/// Places only the given labels: the set is exposed through SelectionProvider under the
		/// labeling's key string, the labeling is applied once, and the key is removed again. A
		/// null set does nothing, and mqf8.b(labels) also skips the pass.
		/// </summary>
		internal static void a(LqyC layoutGraph, System.Collections.Generic.ISet<object> labels)
		{
			if (labels != null)
			{
				if (!mqf8.b(labels))
				{
					IlCw labeling = new IlCw();
					labeling.CYur = "y.layout.partial.Router.EdgeLabels.SelectionKey";
					labeling.MjCE(FlCn.effective);
					labeling.VjCb(false);
					labeling.JYuX(false);
					labeling.uYuC(true);
					layoutGraph.ujeh(labeling.CYur, new SelectionProvider(labels));
					labeling.ApplyLayout(layoutGraph);
					layoutGraph.Ijbk(labeling.CYur);
				}
			}
		}
		private IDataProvider Backup(object key)
		{
			return this.Backup(key, null);
		}

		/// <summary>
		/// The provider is stored even when null, so Restore knows to remove the key rather than
		/// install a provider.
		/// </summary>
		private IDataProvider Backup(object key, XqXT replacement)
		{
			IDataProvider provider = this.graph.ijb7(key);
			this.storedProviders.set_Item(key, provider);
			if (replacement != null)
			{
				this.graph.ujeh(key, replacement);
			}
			else
			{
				this.graph.Ijbk(key);
			}
			return provider;
		}

		private void Restore(object key)
		{
			// A null stored provider means the key was empty at backup time, so it is removed
			// again.
			IDataProvider provider = (IDataProvider)this.storedProviders.get_Item(key);
			if (provider != null)
			{
				this.graph.ujeh(key, provider);
				return;
			}
			this.graph.Ijbk(key);
		}

		/// <summary>
		/// Only GetBool is overridden; it reports membership in the wrapped set.
		/// </summary>
		private sealed class SelectionProvider : DataProviderBase
		{
            private readonly System.Collections.Generic.ISet<object> items;
			public SelectionProvider(System.Collections.Generic.ISet<object> items)
			{
				this.items = items;
			}

			public override bool GetBool(object item)
			{
				return items.Contains(item);
			}
		}

		/// <summary>
		/// Every backed-up key is restored before the fields are cleared. Any later call that
		/// touches graph, storedProviders or edgeInfos throws a NullReferenceException.
		/// </summary>
		public virtual void e()
		{
			IIterator keys = mqf8.c(this.storedProviders.get_Keys());
			while (keys.HasNext())
			{
				Restore(keys.Next());
			}
			this.storedProviders = null;
			this.graph = null;
			this.edgeInfos = null;
		}

		/// <summary>
		/// Uses the effective candidate, so an override in XVRR wins over the base one. It stores
		/// candidate.ijIg() for the edge, and when XjIk holds it also moves that end of the edge to
		/// the Qjx2/VjIx point via sjai (source) or PjaM (target). A null candidate writes nothing.
		/// </summary>
		private void StoreConstraint(XVRR info, XqXT constraints, bool atSource)
		{
			LllN candidate;
			if (atSource)
			{
				candidate = info.b();
			}
			else
			{
				candidate = info.c();
			}
			if (candidate != null)
			{
				Edge edge = info.a();
				constraints.Set(edge, candidate.ijIg());
				if (candidate.XjIk)
				{
					fhpl point = new fhpl(candidate.Qjx2(), candidate.VjIx());
					if (atSource)
					{
						this.graph.sjai(edge, point);
					}
					else
					{
						this.graph.PjaM(edge, point);
					}
				}
			}
		}

		/// <summary>
		/// Lazily creates and caches a record for an edge that had none at construction.
		/// </summary>
		internal virtual XVRR a(Edge edge)
		{
			XVRR info = (XVRR)this.edgeInfos.Get(edge);
			if (info == null)
			{
				info = b(edge);
				this.edgeInfos.Set(edge, info);
			}
			return info;
		}

		/// <summary>
		/// With useCurrentPorts, which the tlkJ overload sets, each end takes its current location
		/// and direction; otherwise port constraints and candidate providers decide.
		/// </summary>
		internal virtual XVRR b(Edge edge)
		{
			LllN source = null;
			LllN target = null;
			if (!this.useCurrentPorts)
			{
				source = b(edge, true);
				target = b(edge, false);
			}
			else
			{
				source = CreateFixedCandidate(this.graph, edge, true);
				target = CreateFixedCandidate(this.graph, edge, false);
			}
			XVRR info = new XVRR(edge, source, target);
			StoreSegmentLengths(this.graph, info, edge);
			return info;
		}

		private static void StoreSegmentLengths(LqyC layoutGraph, XVRR info, Edge edge)
		{
			// Without segments both lengths stay 0; otherwise index 0 and index Khp2() - 1 give
			// the first and last segment.
			mhpm path = VlAI.YlVF(layoutGraph, edge);
			if (path.EhpF() > 0)
			{
				info.a(path.chp0(0).bjxM());
				info.b(path.chp0(path.Khp2() - 1).bjxM());
			}
		}

		/// <summary>
		/// Reads two consecutive points from one end of the edge's point list. Examples: if
		/// second.Y is larger in a vertical pair the result is 2, otherwise 1; in a horizontal
		/// pair, a larger second.X gives 4, otherwise 8. Any other pair gives 255.
		/// </summary>
		private static int GetDirection(LqyC layoutGraph, Edge edge, bool atSource)
		{
			qqOh points = layoutGraph.njav(edge);
			fhpl first;
			fhpl second;
			if (!atSource)
			{
				first = (fhpl)points.NqOT();
				second = (fhpl)points.NqOT();
			}
			else
			{
				first = (fhpl)points.WqO9();
				second = (fhpl)points.WqO9();
			}
			if (IsVertical(first, second))
			{
				if (first.Y < second.Y)
				{
					return 2;
				}
				return 1;
			}
			if (IsHorizontal(first, second))
			{
				if (first.X < second.X)
				{
					return 4;
				}
				return 8;
			}
			return 255;
		}

		private static LllN CreateFixedCandidate(LqyC layoutGraph, Edge edge, bool atSource)
		{
			int direction = GetDirection(layoutGraph, edge, atSource);
			fhpl point = atSource ? layoutGraph.Fja2(edge) : layoutGraph.Wjab(edge);
			// The candidate sits at the edge's current end point, with the computed direction cast
			// to lqzF.
			return LllN.nllc(point.X, point.Y, (lqzF)direction, 0.0);
		}

		internal virtual LllN b(Edge edge, bool atSource)
		{
			// A port constraint takes precedence over candidates. When VjIt holds, only the
			// constraint's direction WjI7 is kept and the candidate is pinned to the edge's
			// current end point.
			Jlly constraint = GetPortConstraint(edge, atSource);
			if (constraint != null)
			{
				LllN candidate = LllN.Olld(constraint);
				if (!constraint.VjIt())
				{
					return candidate;
				}
				fhpl point = atSource ? this.graph.Fja2(edge) : this.graph.Wjab(edge);
				return LllN.nllc(point.X, point.Y, candidate.WjI7(), 0.0);
			}
			IDataProvider provider = atSource ? sourcePortCandidates : targetPortCandidates;
			// Without a candidate provider the list is null, and SelectCandidate then returns
			// null.
			System.Collections.Generic.ICollection<object> candidates = provider != null ? mqfE.b(provider.Get(edge)) : null;
            return this.SelectCandidate(candidates, edge, atSource);
		}

		/// <summary>
		/// Example: candidates with WjI7 values 2, 2 and 4 and EjIW values 5, 3 and 1, with current
		/// direction 2, yield the one with EjIW 3. The cheaper one with direction 4 never competes.
		/// </summary>
		private LllN SelectCandidate(System.Collections.Generic.ICollection<object> candidates, Edge edge, bool atSource)
		{
			if (candidates == null)
				return null;
			if (mqf8.b(candidates))
				return null;
			if (candidates.Count == 1)
				return (LllN)mqf8.c(candidates).Next();
			int direction = GetDirection(this.graph, edge, atSource);
			System.Collections.Generic.ICollection<object> matching = new Lqf3(candidates.Count);
			IIterator all = mqf8.c(candidates);
			while (all.HasNext())
			{
				LllN candidate = (LllN)all.Next();
				if ((int)candidate.WjI7() == direction)
				{
					matching.Add(candidate);
				}
			}
			// If no candidate matches the current direction, all candidates compete.
			if (mqf8.b(matching))
			{
				matching = candidates;
			}
			LllN cheapest = null;
			IIterator cursor = mqf8.c(matching);
			while(cursor.HasNext())
			{
				LllN candidate = (LllN)cursor.Next();
				// The strict comparison keeps the earliest candidate on ties.
				if (cheapest == null || cheapest.EjIW() > candidate.EjIW())
				{
					cheapest = candidate;
				}
			}
			return cheapest;
		}

		private Jlly GetPortConstraint(Edge edge, bool atSource)
		{
			if (atSource)
			{
				IDataProvider constraints = sourcePortConstraints;
				return constraints == null ? null : (Jlly)constraints.Get(edge);
			}
			else
			{
				IDataProvider constraints = targetPortConstraints;
				return constraints == null ? null : (Jlly)constraints.Get(edge);
			}
		}

		/// <summary>
		/// Tolerance 0.1: an rhp3 difference of 5 with an LhpO difference of 0.05 counts as
		/// horizontal, but an LhpO difference of 0.2 makes the pair neither horizontal nor
		/// vertical.
		/// </summary>
		private static bool IsHorizontal(fhpl first, fhpl second)
		{
			return System.Math.Abs(first.rhp3 - second.rhp3) > 0.1 && System.Math.Abs(first.LhpO - second.LhpO) < 0.1;
		}
		private static bool IsVertical(fhpl first, fhpl second)
		{
			return System.Math.Abs(first.LhpO - second.LhpO) > 0.1 && System.Math.Abs(first.rhp3 - second.rhp3) < 0.1;
		}
		internal static bool a(fhpl first, fhpl second)
		{
			return IsHorizontal(first, second) || IsVertical(first, second);
		}
		internal static bool a(AA4F segment)
		{
			return a(segment.mjxT, segment.djx6);
		}
		/// <summary>
		/// Wraps a bALm that is configured once in tjxX and run on each njxJ call.
		/// </summary>
		internal class eVRg : LAzs
		{
			private readonly bALm edgeRouter;

			internal eVRg(object key)
			{
				edgeRouter = new bALm(null);
				edgeRouter.PjkK = key;
			}

			public virtual void tjxX(QVAM data)
			{
				qAKz style = edgeRouter.PjkT;
				// Only the value 4 selects Octilinear; every other value selects Orthogonal.
				if (data.c() != 4)
				{
					style.vj7R(EdgeRouteStyle.Orthogonal);
				}
				else
				{
					style.vj7R(EdgeRouteStyle.Octilinear);
				}
				edgeRouter.wjkB(data.j());
				edgeRouter.sjMO(data.j());
				edgeRouter.HjMY(data.i());
				edgeRouter.Qjkg = zaldaNia.Layout.Router.Scope.RouteAffectedEdges;
				edgeRouter.ijkS(5.0);
			}

			public virtual void njxJ(QVAM data, IDataProvider selection)
			{
				LqyC layoutGraph = data.h();
				edgeRouter.wjkF(data.e());
				// The penalty becomes 50 only when k() and Wlql.nlqh both hold, and 10 when k() is
				// false. When k() holds but nlqh fails, the value from an earlier call stays in
				// effect.
				if (data.k())
				{
					if (Wlql.nlqh(layoutGraph))
					{
						edgeRouter.PjkT.xj7x.SetMinimumFirstSegmentLengthPenalty(50.0);
					}
				}
				else
				{
					edgeRouter.PjkT.xj7x.SetMinimumFirstSegmentLengthPenalty(10.0);
				}
				// Each routed edge gets a clone of the default style whose ljNy and ajN4 are
				// capped by that edge's stored first and last segment lengths. For example, a
				// default of 20 and a stored length of 12 give 12. The previous provider under
				// pALU is saved and put back afterwards.
				XqXT styles = layoutGraph.Cjb0();
				IDataProvider previousStyles = layoutGraph.ijb7(bALm.pALU);
				layoutGraph.ujeh(bALm.pALU, styles);
				qAKz defaultStyle = edgeRouter.PjkT;
				IIterator infos = mqf8.c(data.d());
				while (infos.HasNext())
				{
					XVRR info = (XVRR)infos.Next();
					qAKz style = defaultStyle.YjbH();
					style.OjNS(System.Math.Min(defaultStyle.ljNy(), info.d()));
					style.IjNQ(System.Math.Min(defaultStyle.ajN4(), info.e()));
					style.yj7l((Rl6M)data.f());
					styles.Set(info.a(), style);
				}
                if (data.a() > 0d)
                {
                    // A grid is used only for positive spacing; zero or negative spacing clears
                    // it.
                    edgeRouter.mjkI = new Grid(0d, 0d, data.a());
                }
                else
                {
                    edgeRouter.mjkI = null;
                }

                edgeRouter.ApplyLayout(layoutGraph);
				layoutGraph.Fjbv(styles);
				if (previousStyles != null)
				{
					layoutGraph.ujeh(bALm.pALU, previousStyles);
				}
				else
				{
					layoutGraph.Ijbk(bALm.pALU);
				}
			}

			public virtual jAYF bjxC()
			{
				return edgeRouter;
			}
		}

		/// <summary>
		/// Picks the concrete router per graph and writes the chosen value into the routing data.
		/// </summary>
		internal class MVRo : JAzt
		{
			private readonly object selectionKey;

			internal MVRo(object key)
			{
				selectionKey = key;
			}

			protected override LAzs ujxK(LqyC layoutGraph, QVAM data)
			{
				sbyte style = a(layoutGraph);
				data.a(style);
				// Values 0 and 4 select eVRg; the remaining value 1 selects nVRX.
				if (style == 0 || style == 4)
				{
					return new PVR1.eVRg(selectionKey);
				}
				return new PVR1.nVRX(selectionKey);
			}

			internal static sbyte a(LqyC layoutGraph)
			{
				IDataProvider markers = Jh3E.oh3x((object)true);
				// JAzt.b is tested first, so it wins when both tests would hold.
				if (JAzt.b(layoutGraph, markers))
				{
					return 0;
				}
				if (JAzt.a(layoutGraph, markers))
				{
					return 4;
				}
				return 1;
			}
		}

		/// <summary>
		/// Needs no setup from the routing data; each run applies blek to the graph from data.h().
		/// </summary>
		internal class nVRX : LAzs
		{
			private readonly blek edgeRouter;

			internal nVRX(object key)
			{
				edgeRouter = new blek(null);
				edgeRouter.Qjkg = zaldaNia.Layout.Router.Scope.RouteAffectedEdges;
				edgeRouter.PjkK = key;
			}

			public virtual void tjxX(QVAM data)
			{
			}

			public virtual void njxJ(QVAM data, IDataProvider selection)
			{
				edgeRouter.ApplyLayout(data.h());
			}

			public virtual jAYF bjxC()
			{
				return edgeRouter;
			}
		}
	}
}
