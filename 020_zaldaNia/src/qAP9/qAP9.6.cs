/*
 * Keeps the routing near an edge's end when that end is moved onto another node, while a core
 * layouter runs. HVAJ writes each edge's current source and target into a map it shares with pVA8,
 * then calls the inherited Yji9. pVA8 compares each edge's ends with that record and, for each
 * moved end, stores the path points inside the new end node as offsets from the original node. It
 * then reroutes that end and installs port constraints and overlay providers before calling its
 * own Yji9. Afterwards HVAJ rebuilds those ends from the offsets, clears the constraints and calls
 * pVA8.a() to undo the provider overlays.
 */
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using zaldaNia.Algorithms;
using zaldaNia.Algorithms.Util;
using zaldaNia.Layout;
using zaldaNia.Layout.Router.Polyline;
using zaldaNia.Layout.Channel;
using zaldaNia.Layout.Grouping;

namespace qAP9
{
	/// <summary>
	/// Immutable pair of an int and a double, read back through a() and b().
	/// </summary>
	internal class JVAE
	{
		private readonly int intValue;

		private readonly double doubleValue;

		internal JVAE(int intValue, double doubleValue)
		{
			this.intValue = intValue;
			this.doubleValue = doubleValue;
		}

		[SpecialName]
		public virtual int a()
		{
			return intValue;
		}

		[SpecialName]
		public virtual double b()
		{
			return doubleValue;
		}
	}
	
	/// <summary>
	/// tjxX does nothing; njxJ runs the given layouter on the context's graph, does nothing when
	/// the layouter is null, and ignores the data provider.
	/// </summary>
	internal class XVAb : LAzs
	{
		private readonly jAYF layouter;
		
		internal XVAb(jAYF layouter) {
			this.layouter = layouter;
		}
		
		public virtual void tjxX(QVAM context) {
		}
		
		public virtual void njxJ(QVAM context, IDataProvider dataProvider) {
			if (layouter != null) {
				layouter.ApplyLayout(context.h());
			}
		}
		
		public virtual jAYF bjxC() {
			return layouter;
		}
	}
	
	/// <summary>
	/// Run context around one graph: state starts equal to initialState and can be changed through
	/// a(sbyte), while b() keeps returning the starting value. Each constructor sets only its own
	/// flags, so the others stay false.
	/// </summary>
	internal class QVAM
	{
		private sbyte initialState;

		private sbyte state;

		private readonly LqyC graph;

		private bool option;

		private bool firstOption;

		private bool secondOption;

		private bool thirdOption;

		private long longValue;

		private sbyte secondaryState;

		private IList<object> items;

		private double doubleValue;
		
		internal QVAM(LqyC graph, sbyte state) {
			this.graph = graph;
			initialState = state;
			this.state = state;
		}
		
		internal QVAM(LqyC graph, sbyte state, bool option) : this(graph, state) {
			this.option = option;
		}
		
		internal QVAM(LqyC graph, sbyte state, bool first, bool second, bool third) : this(graph, state) {
			firstOption = first;
			secondOption = second;
			thirdOption = third;
		}

		[SpecialName]
		public virtual double a()
		{
			return doubleValue;
		}

		[SpecialName]
		public virtual void a(double value)
		{
			doubleValue = value;
		}

		[SpecialName]
		public virtual sbyte b()
		{
			return initialState;
		}

		[SpecialName]
		public virtual sbyte c()
		{
			return state;
		}

		[SpecialName]
		public virtual void a(sbyte value)
		{
			state = value;
		}

		[SpecialName]
		public virtual IList<object> d()
		{
			return items;
		}

		[SpecialName]
		public virtual void a(IList<object> value)
		{
			items = value;
		}

		[SpecialName]
		public virtual long e()
		{
			return longValue;
		}

		[SpecialName]
		public virtual void a(long value)
		{
			longValue = value;
		}

		[SpecialName]
		public virtual sbyte f()
		{
			return secondaryState;
		}

		[SpecialName]
		public virtual void b(sbyte value)
		{
			secondaryState = value;
		}

		[SpecialName]
		public virtual bool g()
		{
			return option;
		}

		[SpecialName]
		public virtual LqyC h()
		{
			return graph;
		}

		[SpecialName]
		public virtual bool i()
		{
			return firstOption;
		}

		[SpecialName]
		public virtual bool j()
		{
			return secondOption;
		}

		[SpecialName]
		public virtual bool k()
		{
			return thirdOption;
		}
	}
	
	internal class HVAJ : nAvr
	{
		private readonly PVR1 edgeInfos;
		private readonly XqXT edgeDataMap;
		private readonly pVA8 preparationStage;
		
		internal HVAJ(jAYF coreLayouter, PVR1 edgeInfos, XqXT edgeDataMap, pVA8 preparationStage) : base(coreLayouter) {
			this.edgeInfos = edgeInfos;
			this.edgeDataMap = edgeDataMap;
			this.preparationStage = preparationStage;
		}
		
		public override void ApplyLayout(LqyC graph) {
			// Every edge gets a new record of its current ends before the layout runs, so both
			// point lists start out null on each run.
			fqJR edgeCursor = graph.Cjbp();
			while (edgeCursor.vj5N()) {
				zaldaNia.Algorithms.Edge edge = edgeCursor.SjnK;
				edgeDataMap.Set(edge, new HVAJ.EdgeEndInfo(edge.Source, edge.Target));
				edgeCursor.fj57();
			}
			Yji9(graph);
			fqJR cursor = graph.Cjbp();
			while (cursor.vj5N()) {
				zaldaNia.Algorithms.Edge edge = cursor.SjnK;
				HVAJ.EdgeEndInfo data = (HVAJ.EdgeEndInfo) edgeDataMap.Get(edge);
				qqOh targetPoints = data.targetPoints;
				qqOh sourcePoints = data.sourcePoints;
				// Edges with neither list keep the path that the layout produced.
				if (sourcePoints != null || targetPoints != null) {
					qqOh path = graph.njav(edge);
					if (sourcePoints != null) {
						path.WqO9();
						fhpl sourceCenter = graph.Oja1(edge.Source);
						HhGx cell = sourcePoints.TqOI;
						while (cell != null) {
							fhpl offset = (fhpl) cell.AhGX;
							// Offsets are relative to the node, so they follow it to its final
							// place: center (100,50) with offset (-10,5) gives (90,55).
							path.bqOR(new fhpl(sourceCenter.X + offset.X, sourceCenter.Y + offset.Y));
							cell = cell.dhG5();
						}
					}
					if (targetPoints != null) {
						path.NqOT();
						fhpl targetCenter = graph.Oja1(edge.Target);
						HhGx cell = targetPoints.TqOI;
						while (cell != null) {
							fhpl offset = (fhpl) cell.AhGX;
							path.Add(new fhpl(targetCenter.X + offset.X, targetCenter.Y + offset.Y));
							cell = cell.dhG5();
						}
					}
					// The points are stitched onto the routed path, so the joins can leave
					// redundant corners; these are dropped before the path is written back with
					// HjaB.
					removeCollinearPoints(path);
					graph.HjaB(edge, path);
				}
				// Port constraints set by pVA8 are cleared for every edge that has info, not only
				// for edges with a moved end.
				XVRR info = edgeInfos.a(edge);
				if (info != null) {
					info.d(null);
					info.e(null);
				}
				cursor.fj57();
			}
			// Put back the data providers that pVA8 overlaid during the layout.
			preparationStage.a();
		}
		
		/// <summary>
		/// Slides a window of three points and removes the middle one when the three are collinear.
		/// Only a kept point advances first, so (0,0),(1,0),(2,0),(2,5) becomes (0,0),(2,0),(2,5).
		/// The first and last points are never removed, and paths under three points are left as
		/// they are.
		/// </summary>
		private static void removeCollinearPoints(qqOh path) {
			if (path.Count >= 3)
			{
				HhGx firstCell = path.kqOD;
				fhpl first = (fhpl) firstCell.AhGX;
				HhGx middleCell = firstCell.ShGg();
				fhpl middle = (fhpl) middleCell.AhGX;
				for (HhGx lastCell = middleCell.ShGg(); lastCell != null; lastCell = lastCell.ShGg())
				{
					fhpl last = (fhpl) lastCell.AhGX;
					if (isCollinear(first, middle, last))
					{
						path.WqOM(middleCell);
					}
					else
					{
						first = middle;
					}
					middleCell = lastCell;
					middle = last;
				}
			}
		}
		
		/// <summary>
		/// Each coordinate is scaled by 100, passed through gqw7.e and divided by 100 before the
		/// test. The triple counts as collinear only when ih1s.Orientation returns exactly 0.
		/// </summary>
		private static bool isCollinear(fhpl first, fhpl second, fhpl third) {
			double x1 = gqw7.e(first.rhp3 * 100.0) / 100.0;
			double y1 = gqw7.e(first.LhpO * 100.0) / 100.0;
			double x2 = gqw7.e(second.rhp3 * 100.0) / 100.0;
			double y2 = gqw7.e(second.LhpO * 100.0) / 100.0;
			double x3 = gqw7.e(third.rhp3 * 100.0) / 100.0;
			double y3 = gqw7.e(third.LhpO * 100.0) / 100.0;
			return ih1s.Orientation(x1, y1, x2, y2, x3, y3) == 0;
		}
		
		/// <summary>
		/// One per edge: the ends seen before layout, plus offset lists that pVA8 fills only for
		/// the ends that changed.
		/// </summary>
		internal class EdgeEndInfo
		{
			internal rAp6 originalSource;

			internal rAp6 originalTarget;

			internal qqOh sourcePoints;

			internal qqOh targetPoints;
			
			internal EdgeEndInfo(rAp6 source, rAp6 target) {
				originalSource = source;
				originalTarget = target;
			}
		}
	}

	internal class pVA8 : nAvr
	{
		private readonly PVR1 edgeInfos;
		private readonly XqXT edgeDataMap;
		private Lqf3 temporaryProviders;
		
		internal pVA8(jAYF coreLayouter, PVR1 edgeInfos, XqXT edgeDataMap) : base(coreLayouter) {
			this.edgeInfos = edgeInfos;
			this.edgeDataMap = edgeDataMap;
		}
		
		public override void ApplyLayout(LqyC graph) {
			// Edges without a record, such as those added after HVAJ's first pass, are skipped.
			Phhn changedEdges = new Phhn();
			fqJR edgeCursor = graph.Cjbp();
			while (edgeCursor.vj5N()) {
				zaldaNia.Algorithms.Edge edge = edgeCursor.SjnK;
				HVAJ.EdgeEndInfo data = (HVAJ.EdgeEndInfo) edgeDataMap.Get(edge);
				if (data != null && (data.originalSource != edge.Source || data.originalTarget != edge.Target)) {
					if (data.originalSource != edge.Source) {
						// Points are captured before routeEdgeEnds runs, because rerouting
						// replaces the path they are read from.
						data.sourcePoints = collectRelativePoints(graph, edge, data.originalSource, true);
					}
					if (data.originalTarget != edge.Target) {
						data.targetPoints = collectRelativePoints(graph, edge, data.originalTarget, false);
					}
					routeEdgeEnds(graph, edge, !(data.originalSource == edge.Source), !(data.originalTarget == edge.Target));
					changedEdges.Add(edge);
				}
				edgeCursor.fj57();
			}
			if (!changedEdges.kqOp())
			{
				// Each of the four overlays wraps whatever provider the graph held under its key.
				// A moved end gets a port constraint and a non-null marker in the port and group
				// overlays for that end, and edges without a marker still see the original values.
				OverlayDataProvider sourcePortProvider = registerProvider(graph, Ulh1.ylh9);
				OverlayDataProvider sourceGroupProvider = registerProvider(graph, Ulh1.RlhF);
				OverlayDataProvider targetPortProvider = registerProvider(graph, Ulh1.qlhU);
				OverlayDataProvider targetGroupProvider = registerProvider(graph, Ulh1.vlhT);
				fqJR cursor = changedEdges.thhs();
				while (cursor.vj5N()) {
					zaldaNia.Algorithms.Edge edge = cursor.SjnK;
					HVAJ.EdgeEndInfo data = (HVAJ.EdgeEndInfo) edgeDataMap.Get(edge);
					if (data.originalSource != edge.Source) {
						edgeInfos.a(edge).d(createPortConstraint(graph, edge, true));
						sourcePortProvider.Put(edge, new object());
						sourceGroupProvider.Put(edge, new object());
					}
					if (data.originalTarget != edge.Target) {
						edgeInfos.a(edge).e(createPortConstraint(graph, edge, false));
						targetPortProvider.Put(edge, new object());
						targetGroupProvider.Put(edge, new object());
					}
					cursor.fj57();
				}
			}
			// The overlays stay installed after this call until a() is called.
			Yji9(graph);
		}
		
		/// <summary>
		/// When both ends moved, the whole edge goes to VlAI.UlVE. With one moved end, the other
		/// end's current point becomes a zero-size box and the moved end uses the full bounds of
		/// its node.
		/// </summary>
		private static void routeEdgeEnds(LqyC graph, zaldaNia.Algorithms.Edge edge, bool sourceChanged, bool targetChanged) {
			if (sourceChanged && targetChanged)
			{
				VlAI.UlVE(graph, edge);
				return;
			}
			if (sourceChanged)
			{
				fhpl targetPoint = graph.wjaN(edge);
				vAxE targetBox = new vAxE(targetPoint.X, targetPoint.Y, 0.0, 0.0);
				rerouteEdge(graph, edge, graph.QjaU(edge.Source), targetBox);
				return;
			}
			if (targetChanged)
			{
				fhpl sourcePoint = graph.ajbS(edge);
				vAxE sourceBox = new vAxE(sourcePoint.X, sourcePoint.Y, 0.0, 0.0);
				rerouteEdge(graph, edge, sourceBox, graph.QjaU(edge.Target));
			}
		}
		
		private static void rerouteEdge(LqyC graph, zaldaNia.Algorithms.Edge edge, vAxE sourceBox, vAxE targetBox) {
			mhpm path = VlAI.xlV0(graph.hja6(edge), sourceBox, targetBox);
			// An empty result leaves the existing path unchanged.
			if (path.EhpF() > 0)
			{
				graph.HjaB(edge, path);
			}
		}
		
		/// <summary>
		/// Replaces the graph's provider under the key at once and remembers the overlay so that
		/// a() can undo it.
		/// </summary>
		private OverlayDataProvider registerProvider(LqyC graph, object key) {
			if (temporaryProviders == null) {
				temporaryProviders = new Lqf3();
			}
			OverlayDataProvider provider = new OverlayDataProvider(graph, key);
			graph.ujeh(key, provider);
			temporaryProviders.Add(provider);
			return provider;
		}
		
		/// <summary>
		/// Restores in registration order and then forgets the list, so a second call does nothing.
		/// </summary>
		internal virtual void a() {
			if (temporaryProviders != null) {
				IIterator cursor = temporaryProviders.ri();
				while (cursor.HasNext()) {
					((OverlayDataProvider) cursor.Next()).Restore();
				}
				temporaryProviders = null;
			}
		}
		
		/// <summary>
		/// Pins the end at its current offset from the node, on the side that sVqI.a picks from the
		/// node bounds and the end point.
		/// </summary>
		private LllN createPortConstraint(LqyC graph, zaldaNia.Algorithms.Edge edge, bool atSource) {
			fhpl point = atSource ? graph.ajbS(edge) : graph.wjaN(edge);
			int side = sVqI.a(graph.QjaU(atSource ? edge.Source : edge.Target), point);
			fhpl offset = atSource ? graph.Fja2(edge) : graph.Wjab(edge);
			return LllN.nllc(offset.X, offset.Y, (lqzF) side, 0.0);
		}
		
		/// <summary>
		/// Walks the path from its start and stops at the first point outside the current end node.
		/// It returns null when the first point is already outside. With bounds x 100..140 and the
		/// original node giving (100,0), points (110,20),(130,20),(200,20) yield (10,20),(30,20).
		/// </summary>
		private qqOh collectRelativePoints(LqyC graph, zaldaNia.Algorithms.Edge edge, rAp6 originalNode, bool atSource) {
			vAxE bounds = graph.QjaU(atSource ? edge.Source : edge.Target);
			qqOh path = graph.njav(edge);
			if (!atSource) {
				path.LqOx();
			}
			qqOh result = null;
			double offsetX = graph.nja3(originalNode);
			double offsetY = graph.rjaO(originalNode);
			IIterator cursor = path.b();
			while (cursor.HasNext()) {
				fhpl point = (fhpl) cursor.Next();
				if (!containsPoint(bounds, point)) {
					break;
				}
				if (result == null) {
					result = new qqOh();
				}
				result.Add(new fhpl(point.X - offsetX, point.Y - offsetY));
			}
			return result;
		}
		
		/// <summary>
		/// Closed test that includes the border: x must lie in BAxN..BAxN+EhmX and y in
		/// cAx7..cAx7+rhmJ. With BAxN 100 and EhmX 40, x 140 is inside and 140.01 is outside.
		/// </summary>
		private static bool containsPoint(vAxE box, fhpl point) {
			if (point.rhp3 >= box.BAxN) {
				if (point.rhp3 - box.BAxN <= box.EhmX) {
					if (point.LhpO >= box.cAx7) {
						return point.LhpO - box.cAx7 <= box.rhmJ;
					}
				}
			}
			return false;
		}
		
		/// <summary>
		/// Layers per-item values over the provider the graph held under a key when this object was
		/// built. Registration is left to registerProvider.
		/// </summary>
		private class OverlayDataProvider : DataProviderBase
		{
			private zaldaNia.Algorithms.Graph graph;

			private object key;

			private XqXT overlay;

			private IDataProvider original;
			
			internal OverlayDataProvider(zaldaNia.Algorithms.Graph graph, object key) {
				this.graph = graph;
				this.key = key;
				original = graph.ijb7(key);
				overlay = uhOT.ahOd();
			}
			
			/// <summary>
			/// Reinstalls the captured provider, or removes the key when none existed beforehand.
			/// </summary>
			internal virtual void Restore() {
				if (original != null) {
					graph.ujeh(key, original);
				} else {
					graph.Ijbk(key);
				}
			}
			
			/// <summary>
			/// An overlay value wins; the original is asked only when the overlay returns null, and
			/// without an original only the overlay is used.
			/// </summary>
			public override object Get(object item) {
				if (original != null) {
					object value = overlay.Get(item);
					if (value != null) {
						return value;
					}
					return original.Get(item);
				}
				return overlay.Get(item);
			}

			public virtual void Put(object item, object value)
			{
				overlay.Set(item, value);
			}
		}
	}
}
