/*
 * Makes room in an existing layout for one area: a configured rectangle or outline, or the region
 * covered by nodes marked through ul74, and optionally centred on an expanded node marked through
 * Ql7w. ApplyLayout looks for the expanded node. If it finds one, it temporarily registers group
 * node hints and an ExpandedNodeMarker for ul74, runs a UlGd around CoreLayoutStage, and then puts
 * the previous providers back. Otherwise it runs CoreLayoutStage directly. CoreLayoutStage calls
 * Gl7a, which works out the area, hides the area nodes, runs the core layout chosen by the clear
 * area strategy, restores hidden elements and reroutes edges. Per-run state such as hider,
 * edgesToRoute, edgeRouting, expandedNodeParent and originalEdgeEnds is shared between these
 * private methods and is reset at the start or end of each run.
 */
namespace qAP9
{
	/// <summary>
	/// Clears up an area of the layout so that the expanded node can be placed there without covering other nodes.
	/// </summary>
	public class dl7s : jAYF
	{
		/// <summary>
		/// Datamap key used to specify explicitly which node is the expanded node.
		/// </summary>
		[NotNull]
		public static readonly ThhK<bool> Ql7w = new ThhK<bool>(typeof(dl7s), "ClearAreaLayout", "ExpandedNodeDpKey");

		/// <summary>
		/// Datamap key providing the original bounds of the expanded node.
		/// </summary>
		[NotNull]
		public static readonly mhh5<vAxE> ll7Z = new mhh5<vAxE>(typeof(dl7s), "ClearAreaLayout", "ExpandedNodeOriginalBoundsDpKey");

		/// <summary>
		/// Datamap key associating an edge with its original edge path.
		/// </summary>
		[NotNull]
		public static readonly phhg<mhpm> Tl7y = new phhg<mhpm>(typeof(dl7s), "ClearAreaLayout", "ExpandedNodeOriginalEdgePathDpKey");

		/// <summary>
		/// Datamap key object used to denote which component a node belongs to.
		/// </summary>
		[NotNull]
		public static readonly ThhK<object> nl7S = new ThhK<object>(typeof(dl7s), "ClearAreaLayout", "ComponentIdDpKey");

		/// <summary>
		/// <seealso cref="T:bool" />-valued datamap key marking each node that is part of the area to clear.
		/// </summary>
		[NotNull]
		public static readonly ThhK<bool> ul74 = new ThhK<bool>(typeof(dl7s), "ClearAreaLayout", "AreaNodesDpKey");

		/// <summary>
		/// <seealso cref="T:bool" />-valued map key marking the group node that holds the area to clear.
		/// </summary>
		[NotNull]
		public static readonly ThhK<bool> ul7Q = new ThhK<bool>(typeof(dl7s), "ClearAreaLayout", "AreaGroupNodeDpKey");

		/// <summary>
		/// Datamap key marking the edges that should be routed.
		/// </summary>
		[NotNull]
		public static readonly phhg<bool> vl7z = new phhg<bool>(typeof(dl7s), "ClearAreaLayout", "RouteEdgeDpKey");

		/// <summary>
		/// The node to make space for.
		/// </summary>
		private rAp6 expandedNode;

		/// <summary>
		/// Flag indicating that the group data provider was replaced during layout calculation.
		/// </summary>
		private bool groupDataReplaced;

		/// <summary>
		/// The group data provider that was registered before the layout calculation.
		/// </summary>
		private IDataProvider originalGroupData;

		/// <summary>
		/// Holds the parent of the expanded node inside the layout algorithm.
		/// </summary>
		private rAp6 expandedNodeParent;

		/// <summary>
		/// Holds the border lines of the outline polygon.
		/// </summary>
		private zh1E[] areaOutline;

		/// <summary>
		/// Flag indicating whether edge labels are taken into account.
		/// </summary>
		private bool considerEdgeLabels = true;

		/// <summary>
		/// Flag indicating whether node labels are taken into account.
		/// </summary>
		private bool considerNodeLabels = true;

		/// <summary>
		/// Holds the EdgeRoutingStrategy as an sbyte and is only written by fjcS.
		/// ShouldFixOverlappingEdges compares it with 1 and 3.
		/// </summary>
		private sbyte edgeRoutingStrategy;

		/// <summary>
		/// Built by b(strategy) in fjcS, or replaced by an XVAb wrapper when AjcI is set.
		/// EnsureEdgeRouting hands it to each new PVR1.
		/// </summary>
		private LAzs edgeRouterFactory;

		/// <summary>
		/// Fetched from the graph at the start of each Gl7a run. Once its nYq9 reports true, QYRX
		/// returns 0.
		/// </summary>
		private khli abortHandler;

		/// <summary>
		/// Result of a(graph, orientation) for the current run: -1 when automatic detection gives a
		/// value outside 0..3, otherwise the configured or detected value.
		/// </summary>
		private sbyte resolvedOrientation;

		/// <summary>
		/// Timestamp from gqw7.d() that Gl7a takes only when the area is non-empty. QYRX measures
		/// elapsed time from it.
		/// </summary>
		private long startTime;

		/// <summary>
		/// Group that holds the area. It is set by CollectAreaElements, FindAreaGroupNode or BYRo,
		/// and null means the top level. ApplyCoreLayout marks it and all its ancestors in the
		/// fixedGroups map.
		/// </summary>
		private rAp6 areaGroupNode;

		/// <summary>
		/// First non-null TlzK.slza value found among the area nodes, if TlzK data is present.
		/// Otherwise it stays null after Gl7a resets it.
		/// </summary>
		private ihHA areaNodeData;

		/// <summary>
		/// Router helper created lazily by EnsureEdgeRouting and reused within one run. Gl7a calls
		/// e() on it and nulls it at the end, so each run gets a fresh one.
		/// </summary>
		private PVR1 edgeRouting;

		/// <summary>
		/// XVRR routing items, one per edge that links an area node to a node outside the area.
		/// CollectAreaElements fills it; RestoreHiddenElements prunes it, routes it and nulls it.
		/// </summary>
		private Lqf3 edgesToRoute;

		/// <summary>
		/// Non-null only between CollectAreaElements and RestoreHiddenElements, that is, only when
		/// the area came from marked nodes. pYRc and NYRk report this state to other code.
		/// </summary>
		private chOO hider;

		/// <summary>
		/// Maps each outer edge to the area-side node it was detached from before it was
		/// reconnected to expandedNodeParent. It is only created when an expanded node exists and
		/// at least one outer edge is found.
		/// </summary>
		private XqXT originalEdgeEnds;

		/// <summary>
		/// mlcj value stored as an sbyte. The default 2 makes CreateCoreLayout build pVVU(this, 2).
		/// </summary>
		private sbyte clearAreaStrategy = 2;

		/// <summary>
		/// long.MaxValue is treated by QYRX as "no limit" and is returned without any subtraction.
		/// </summary>
		private long maximumDuration = long.MaxValue;

		/// <summary>
		/// klcH value stored as an sbyte, default 3. Within this class only Njcn reads it.
		/// </summary>
		private sbyte componentAssignmentStrategy = 3;

		/// <summary>
		/// Creates a new instance.
		/// </summary>
		public dl7s()
		{
			// Going through fjcS also builds edgeRouterFactory, so AjcI and EnsureEdgeRouting have
			// a factory to use from the start.
			fjcS(EdgeRoutingStrategy.TwoBend);
		}

		/// <summary>
		/// Gets the clear area strategy.
		/// </summary>
		/// <seealso cref="rYR0" />
		[System.Runtime.CompilerServices.SpecialName]
		public virtual mlcj KYRT()
		{
			return (mlcj)clearAreaStrategy;
		}

		/// <summary>
		/// Sets the clear area strategy to use.
		/// </summary>
		/// <seealso cref="KYRT" />
		[System.Runtime.CompilerServices.SpecialName]
		public virtual void rYR0(mlcj strategy)
		{
			// Normal, Dynamic, MinRect, OnlyLeft and OnlyRight are stored as their numeric value.
			// Any other value throws and leaves the current strategy unchanged.
			if (strategy == mlcj.Normal || strategy == mlcj.Dynamic || strategy == mlcj.MinRect)
			{
				clearAreaStrategy = (sbyte)strategy;
			}
			else if (strategy == mlcj.OnlyLeft || strategy == mlcj.OnlyRight)
			{
				clearAreaStrategy = (sbyte)strategy;
			}
			else
			{
				throw new System.ArgumentException("Unknown clear area strategy");
			}
		}

		/// <summary>
		/// Gets the grid spacing.
		/// 
		/// The default is 0.
		/// </summary>
		/// <seealso cref="djg3" />
		[System.Runtime.CompilerServices.SpecialName]
		public virtual double Xjgu()
		{
			return gridSpacing;
		}

		/// <summary>
		/// Sets the grid spacing to use.
		/// </summary>
		/// <seealso cref="Xjgu" />
		[System.Runtime.CompilerServices.SpecialName]
		public virtual void djg3(double spacing)
		{
			// Zero is accepted. A negative value throws before the field is touched.
			if (spacing < 0.0)
			{
				throw new System.ArgumentException("Negative grid spacing value: " + spacing.ToString());
			}
			gridSpacing = spacing;
		}

		private double gridSpacing;

		/// <summary>
		/// Gets or sets the edge router used in the layout.
		/// </summary>
		/// <seealso cref="fjcS" />
		[CanBeNull]
		public virtual jAYF AjcI
		{
			get
			{
				// Returns whatever the current factory yields, whether that factory came from fjcS
				// or from this property's setter.
				return edgeRouterFactory.bjxC();
			}
			set
			{
				// Wraps the given router in XVAb, which replaces the strategy-based factory.
				// edgeRoutingStrategy is not updated, so Rjcy keeps reporting the last strategy
				// passed to fjcS, and ShouldFixOverlappingEdges still uses it.
				edgeRouterFactory = new XVAb(value);
			}
		}

		/// <summary>
		/// Gets the edge routing style.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		public virtual EdgeRoutingStrategy Rjcy()
		{
			return (EdgeRoutingStrategy)edgeRoutingStrategy;
		}

		/// <summary>
		/// Sets the edge routing style.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		public virtual void fjcS(EdgeRoutingStrategy strategy)
		{
			// Only five values are accepted. Anything else throws before either field changes, so
			// the stored strategy and the factory stay consistent.
			if (strategy != EdgeRoutingStrategy.TwoBend && strategy != EdgeRoutingStrategy.OneBend && strategy != EdgeRoutingStrategy.ManhattanEdgeRouter && strategy != EdgeRoutingStrategy.MinimumAreaEdgeRouter && strategy != EdgeRoutingStrategy.Polyline)
			{
				throw new System.ArgumentException("Invalid edge routing strategy: " + ((sbyte)strategy).ToString());
			}
			edgeRoutingStrategy = (sbyte)strategy;
			edgeRouterFactory = b((sbyte)strategy);
		}

		/// <summary>
		/// Helper that creates an edge router instance that supports the specified strategy.
		/// </summary>
		/// <exception cref="T:System.InvalidOperationException"> If the given strategy is not supported by this layout algorithm. </exception>
		internal static LAzs b(sbyte strategy)
		{
			// Strategies 0 and 4 share eVRg. Strategies 0, 1, 2 and 4 pass vl7z to the routers
			// they create, so only edges marked with that key are routed. Strategy 3 uses fVhu,
			// which gets no key. fjcS validates its input first, so the default branch is reached
			// only through direct calls with an unlisted value.
			switch (strategy)
			{
			case 0:
			case 4:
				return new PVR1.eVRg(vl7z);
			case 1:
				return new PVR1.nVRX(vl7z);
			case 2:
				return new PVR1.MVRo(vl7z);
			case 3:
				return new fVhu();
			default:
				throw new System.InvalidOperationException("Invalid edge routing strategy: " + strategy.ToString());
			}
		}

		/// <summary>
		/// The body is empty in this class, so a call has no effect unless a subclass overrides it.
		/// </summary>
		protected internal virtual void gjdh([CanBeNull] jAYF edgeRouter)
		{
		}

		/// <summary>
		/// Gets the component assignment strategy.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		public virtual klcH Njcn()
		{
			return (klcH)componentAssignmentStrategy;
		}

		/// <summary>
		/// Sets the component assignment strategy.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		public virtual void bjcs(klcH strategy)
		{
			// Only Connected, NoGrouping, Multiple and CI are stored. Other values throw and keep
			// the previous strategy.
			if (strategy != klcH.Connected && strategy != klcH.NoGrouping && strategy != klcH.Multiple && strategy != klcH.CI)
			{
				throw new System.ArgumentException("Invalid component assignment strategy: " + ((sbyte)strategy).ToString());
			}
			componentAssignmentStrategy = (sbyte)strategy;
		}

		/// <summary>
		/// Gets the maximum computation duration in milli seconds.
		/// 
		/// The default is <see cref="long.MaxValue" />, i.e. no limit.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		public virtual long WjkU()
		{
			return maximumDuration;
		}

		/// <summary>
		/// Sets the maximum allowed calculation duration in milliseconds. Negative values are not allowed.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		public virtual void wjkF(long duration)
		{
			// Zero is allowed and means no time at all: QYRX returns max(0, 0 - elapsed) = 0, so
			// qYRJ is false from the start of the run.
			if (duration < 0L)
			{
				throw new System.ArgumentException("Negative maximum duration");
			}
			maximumDuration = duration;
		}

		/// <summary>
		/// Gets whether the end points of edges leaving the area are kept.
		/// 
		/// The default is true.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		public virtual bool sYRv()
		{
			// Read in CollectAreaElements. When it is true, the endpoints of the routing items for
			// outer edges are pinned, with exceptions for edges redirected to the expanded node's
			// parent.
			return preserveEdgeEnds;
		}

		/// <summary>
		/// Sets whether the end points of edges leaving the area are kept, see <seealso cref="sYRv" />.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		public virtual void eYRB(bool enabled)
		{
			preserveEdgeEnds = enabled;
		}

		private bool preserveEdgeEnds = true;

		/// <summary>
		/// Gets whether edges crossing the cleared area are rerouted.
		/// 
		/// The default is true.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		public virtual bool EjzV()
		{
			// Only takes effect in ApplyCoreLayout when the core layout is an sVqI and the graph
			// passes klQi.LlQM.
			return rerouteCrossingEdges;
		}

		/// <summary>
		/// Sets whether edges crossing the cleared area are rerouted.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		public virtual void Mjzq(bool enabled)
		{
			rerouteCrossingEdges = enabled;
		}

		private bool rerouteCrossingEdges = true;

		internal virtual bool tYRE()
		{
			// True for clear area strategies 1 and 3.
			return clearAreaStrategy == 1 || clearAreaStrategy == 3;
		}

		/// <summary>
		/// Gets or sets the area that should be made accessible.
		/// </summary>
		/// <seealso cref="bYRi" />
		[CanBeNull]
		public virtual vAxE FYRe
		{
			get
			{
				// No outline means no area. The rectangle is rebuilt from the four border lines:
				// top from NY6w of index 0, bottom from BY6y of index 2, left from NY6w of index 3
				// and right from BY6y of index 1. For example, top 10, bottom 50, left 5 and right
				// 25 give the rectangle (5, 10, 20, 40).
				if (areaOutline == null)
				{
					return null;
				}
				double top = areaOutline[0].NY6w();
				double bottom = areaOutline[2].BY6y();
				double left = areaOutline[3].NY6w();
				double right = areaOutline[1].BY6y();
				return new vAxE(left, top, right - left, bottom - top);
			}
			set
			{
				// Null clears the outline. Otherwise one item is built from the rectangle, and
				// each border line is derived from it in the same index order the getter reads: 0
				// uses hqSe.cqSx, 1 Right, 2 hqSe.nqSg, 3 Left.
				if (value == null)
				{
					areaOutline = null;
				}
				else
				{
					Lqf3 points = new Lqf3();
					points.Add(IAzI.tAzZ.a(value));
					areaOutline = new zh1E[4];
					areaOutline[0] = IAzI.a(points, hqSe.cqSx, true);
					areaOutline[1] = IAzI.a(points, hqSe.Right, true);
					areaOutline[2] = IAzI.a(points, hqSe.nqSg, true);
					areaOutline[3] = IAzI.a(points, hqSe.Left, true);
				}
			}
		}

		/// <summary>
		/// Gets or sets the four border lines describing the area that should be made accessible.
		/// </summary>
		/// <seealso cref="FYRe" />
		[CanBeNull]
		public virtual zh1E[] bYRi
		{
			get
			{
				return areaOutline;
			}
			set
			{
				if (value == null)
				{
					areaOutline = null;
				}
				else
				{
					// The array must have exactly four non-null entries, checked in the order top,
					// right, bottom, left. The caller's array is stored by reference, so later
					// changes to its elements change the area.
					if (value.Length != 4)
					{
						throw new System.ArgumentException("Area outline must consist of exactly four border lines");
					}
					if (value[0] == null)
					{
						throw new System.ArgumentException("Top border line must not be null");
					}
					if (value[1] == null)
					{
						throw new System.ArgumentException("Right border line must not be null");
					}
					if (value[2] == null)
					{
						throw new System.ArgumentException("Bottom border line must not be null");
					}
					if (value[3] == null)
					{
						throw new System.ArgumentException("Left border line must not be null");
					}
					areaOutline = value;
				}
			}
		}

		/// <summary>
		/// Computes the border lines given the specified area nodes and area edges.
		/// </summary>
		[NotNull]
		protected virtual zh1E[] sYR7([NotNull] LqyC graph, [NotNull] Cqsf areaNodes, [NotNull] Phhn areaEdges)
		{
			// Gathers every shape the area must cover into one point list: label boxes of the area
			// edges (when njM3), edge segments, node boxes from Wlql.hlqG, and node label boxes
			// (when CjMj). The capacity is one slot per node plus one per edge, which is only a
			// starting size.
			Lqf3 points = new Lqf3(areaNodes.Count + areaEdges.Count);
			fqJR edges = areaEdges.thhs();
			while (edges.vj5N())
			{
				zaldaNia.Algorithms.Edge edge = edges.SjnK;
				PAYe[] edgeLabels = graph.tj2G(edge);
				if (njM3() && edgeLabels != null)
				{
					for (int index = 0; index < edgeLabels.Length; index++)
					{
						PAYe label = edgeLabels[index];
						nhmK labelBox = label.hjez.HjEM(label.CjeS.lj5o, graph.Pj2h(edge), graph.yj2l(edge.Source), graph.yj2l(edge.Target), label.djeQ);
						points.Add(IAzI.tAzZ.a(labelBox));
					}
				}
				ohmq segments = graph.hja6(edge).ShpT();
				while (segments.vj5N())
				{
					AA4F segment = segments.xYv3;
					// Segments of length 0.0001 or less are skipped. For example, two coincident
					// bend points produce a zero-length segment that would otherwise add a
					// degenerate shape.
					if (segment.bjxM() > 0.0001)
					{
						points.Add(IAzI.tAzZ.a(segment));
					}
					segments.fj57();
				}
				edges.fj57();
			}
			// Only the nodes passed in are measured. Edges outside the area were left out by the
			// caller, which passes only the inner edges.
			gqJh nodes = areaNodes.iqsw();
			while (nodes.vj5N())
			{
				rAp6 node = nodes.qjnJ;
				points.Add(IAzI.tAzZ.a(Wlql.hlqG(graph, node)));
				if (CjMj())
				{
					gAYd[] nodeLabels = graph.Ej2R(node);
					eAYX nodeLayout = graph.yj2l(node);
					if (nodeLabels != null)
					{
						for (int index = 0; index < nodeLabels.Length; index++)
						{
							gAYd label = nodeLabels[index];
							nhmK labelBox = label.hjez.HjEM(label.CjeS.lj5o, nodeLayout, label.djeQ);
							points.Add(IAzI.tAzZ.a(labelBox));
						}
					}
				}
				nodes.fj57();
			}
			// Each border is derived with the same hqSe direction order as the FYRe setter and
			// then moved by the minimum distance: top and left by -rjiP(), right and bottom by
			// +rjiP(). With the default of 10, the top line moves by -10 and the bottom line by
			// +10. The last CYvj argument is false for top and left and true for right and bottom.
			zh1E[] borders = new zh1E[4];
			borders[0] = IAzI.a(points, hqSe.cqSx, true);
			borders[0].pY68(-rjiP());
			borders[0].CYvj(rjiP(), rjiP(), false);
			borders[1] = IAzI.a(points, hqSe.Right, true);
			borders[1].pY68(rjiP());
			borders[1].CYvj(rjiP(), rjiP(), true);
			borders[2] = IAzI.a(points, hqSe.nqSg, true);
			borders[2].pY68(rjiP());
			borders[2].CYvj(rjiP(), rjiP(), true);
			borders[3] = IAzI.a(points, hqSe.Left, true);
			borders[3].pY68(-rjiP());
			borders[3].CYvj(rjiP(), rjiP(), false);
			return borders;
		}

		/// <summary>
		/// Gets the layout orientation.
		/// </summary>
		/// <seealso cref="wjin" />
		[System.Runtime.CompilerServices.SpecialName]
		public virtual Mlch ojiL()
		{
			return (Mlch)orientation;
		}

		/// <summary>
		/// Sets the layout orientation.
		/// </summary>
		/// <seealso cref="ojiL" />
		[System.Runtime.CompilerServices.SpecialName]
		public virtual void wjin(Mlch value)
		{
			if (value != Mlch.Auto && value != Mlch.BottomToTop && value != Mlch.LeftToRight && value != Mlch.RightToLeft && value != Mlch.TopToBottom && value != Mlch.None)
			{
				throw new System.ArgumentException("Invalid layout orientation: " + ((sbyte)value).ToString());
			}
			orientation = (sbyte)value;
		}

		private sbyte orientation = -1;

		/// <summary>
		/// Gets whether edge labels are taken into account.
		/// </summary>
		/// <seealso cref="sjMO" />
		[System.Runtime.CompilerServices.SpecialName]
		public virtual bool njM3()
		{
			return considerEdgeLabels;
		}

		/// <summary>
		/// Sets whether edge labels are taken into account.
		/// </summary>
		/// <seealso cref="njM3" />
		[System.Runtime.CompilerServices.SpecialName]
		public virtual void sjMO(bool enabled)
		{
			considerEdgeLabels = enabled;
		}

		/// <summary>
		/// Gets whether node labels are taken into account.
		/// </summary>
		/// <seealso cref="HjMY" />
		[System.Runtime.CompilerServices.SpecialName]
		public virtual bool CjMj()
		{
			return considerNodeLabels;
		}

		/// <summary>
		/// Sets whether node labels are taken into account.
		/// </summary>
		/// <seealso cref="CjMj" />
		[System.Runtime.CompilerServices.SpecialName]
		public virtual void HjMY(bool enabled)
		{
			considerNodeLabels = enabled;
		}

		/// <summary>
		/// Gets the minimal distance kept around the cleared area.
		/// </summary>
		/// <seealso cref="Gjij" />
		[System.Runtime.CompilerServices.SpecialName]
		public virtual double rjiP()
		{
			return minimumDistance;
		}

		/// <summary>
		/// Sets the minimal distance kept around the cleared area.
		/// </summary>
		/// <seealso cref="rjiP" />
		[System.Runtime.CompilerServices.SpecialName]
		public virtual void Gjij(double distance)
		{
			if (distance < 0.0)
			{
				throw new System.ArgumentException("Spacing value must not be negative");
			}
			minimumDistance = distance;
		}

		private double minimumDistance = 10.0;

		/// <summary>
		/// Prepares the graph to provide space for the expanded node.
		/// </summary>
		public virtual void ApplyLayout([NotNull] LqyC graph)
		{
			// The expanded node is stored in a field because ExpandedNodeMarker and the later
			// stages read it while the layout runs.
			dl7s.CoreLayoutStage coreStage = new dl7s.CoreLayoutStage(this);
			expandedNode = FindExpandedNode(graph);
			if (expandedNode != null)
			{
				// The caller's hint provider is saved before the replacement so it can be put back
				// afterwards. If none was registered, the key is removed instead.
				IDataProvider originalHints = graph.ijb7(UlGd.blGx);

				graph.ujeh(UlGd.blGx, CreateGroupNodeHints(graph));
				IDataProvider originalAreaNodes = graph.ijb7(ul74);
				// For the duration of the run, the marker reports only the expanded node as an
				// area node and shadows any ul74 provider the caller registered.
				graph.ujeh(ul74, new dl7s.ExpandedNodeMarker(this));
				new UlGd(coreStage).ApplyLayout(graph);
				// The caller's ul74 provider is put back if there was one; otherwise the temporary
				// key is removed so no marker survives the run.
				if (originalAreaNodes != null)
				{

					graph.ujeh(ul74, originalAreaNodes);
				}
				else
				{

					graph.Ijbk(ul74);
				}
				if (originalHints != null)
				{

					graph.ujeh(UlGd.blGx, originalHints);
					return;
				}

				graph.Ijbk(UlGd.blGx);
				return;
			}
			// Without an expanded node, Gl7a runs directly with the caller's own ul74 data and
			// hints.
			coreStage.ApplyLayout(graph);
		}

		internal void Gl7a(LqyC graph)
		{
			// The abort handler and the SVh8 snapshot are taken before any change to the graph.
			// graphState.b() is called on both exit paths.
			abortHandler = khli.shl7(graph);
			SVh8 graphState = new SVh8(graph);
			graphState.a();
			// DetermineArea can overwrite areaOutline through bYRi or FYRe. Saving it here and
			// restoring it on both exit paths keeps the configured area unchanged across runs.
			zh1E[] originalOutline = areaOutline;
			// These fields describe a single run and are cleared so that values from an earlier
			// call cannot leak into this one.
			areaGroupNode = null;
			areaNodeData = null;
			expandedNodeParent = null;
			groupDataReplaced = false;
			jAYF coreLayout = CreateCoreLayout(graph);
			vAxE area = DetermineArea(graph, coreLayout);
			// A missing area or one with zero or negative width or height ends the run without any
			// layout. For example, an area of width 0 restores the outline and the graph state and
			// returns.
			if (area == null || area.Width <= 0.0 || area.Height <= 0.0)
			{
				areaOutline = originalOutline;
				graphState.b();
			}
			else
			{
				startTime = gqw7.d();
				Phhn foundEdges;
				// Overlapping edges are looked up before the core layout changes anything, so they
				// reflect the geometry the caller supplied.
				if (ShouldFixOverlappingEdges(graph))
				{
					foundEdges = FindOverlappingEdges(graph);
				}
				else
				{
					foundEdges = null;
				}
				Phhn overlappingEdges = foundEdges;
				FindAreaGroupNode(graph);
				resolvedOrientation = a(graph, orientation);
				// The router may already have been created by CollectAreaElements. Otherwise it is
				// created here, before ApplyCoreLayout needs it.
				EnsureEdgeRouting(graph);
				ApplyCoreLayout(graph, coreLayout);
				// A hider exists only when the area came from marked nodes. In that case the
				// hidden nodes and redirected edges are restored before overlapping edges are
				// rerouted.
				bool elementsHidden = hider != null;
				if (elementsHidden)
				{
					RestoreHiddenElements(graph);
				}
				// The overlapping edges are routed with the area as an extra argument only when
				// nothing was hidden; otherwise null is passed.
				if (overlappingEdges != null && !overlappingEdges.kqOp())
				{
					Lqf3 routingItems = new Lqf3();
					fqJR edges = overlappingEdges.thhs();
					while (edges.vj5N())
					{
						zaldaNia.Algorithms.Edge edge = edges.SjnK;
						routingItems.Add(edgeRouting.b(edge));
						edges.fj57();
					}
					edgeRouting.a(routingItems, this, elementsHidden ? null : FYRe, 0);
				}
				// The router is closed with e() and dropped, so the next run builds a new one with
				// the current factory.
				edgeRouting.e();
				edgeRouting = null;
				areaOutline = originalOutline;
				graphState.b();
			}
		}

		internal virtual bool NYRk()
		{
			return hider != null && edgesToRoute != null;
		}

		internal virtual bool pYRc()
		{
			return hider != null;
		}

		internal virtual Lqf3 DYRd()
		{
			return edgesToRoute;
		}

		/// <summary>
		/// Restores the hidden elements and the redirected edge ends and routes the remaining edges.
		/// </summary>
		private void RestoreHiddenElements(LqyC graph)
		{
			// The hidden nodes are shown again first, so the original endpoints exist before the
			// edges are reattached to them.
			hider.xY6i();
			if (expandedNode != null && expandedNodeParent != null)
			{
				oqwb adjustedEdges = new oqwb();
				// The edges at the parent are copied into a new Phhn before iterating, because
				// xjbG reconnects them and changes the parent's adjacency during the loop.
				fqJR edges = new Phhn(expandedNodeParent.QApv()).thhs();
				while (edges.vj5N())
				{
					zaldaNia.Algorithms.Edge edge = edges.SjnK;
					rAp6 originalEnd = (rAp6)originalEdgeEnds.Get(edge);
					// The parent takes the place of whichever end was redirected, so that end is
					// swapped back to the node stored in originalEdgeEnds.
					if (edge.Source == expandedNodeParent)
					{
						graph.xjbG(edge, originalEnd, edge.Target);
					}
					else
					{
						graph.xjbG(edge, edge.Source, originalEnd);
					}
					// Only edges that originally ended at the expanded node get their port moved.
					// Edges whose port was moved are later removed from edgesToRoute so the router
					// does not override the new port.
					if (originalEnd == expandedNode && AdjustPortAtExpandedNode(graph, edge))
					{
						adjustedEdges.Add(edge);
					}
					edges.fj57();
				}
				if (!adjustedEdges.rr())
				{
					IIterator items = edgesToRoute.ri();
					while (items.HasNext())
					{
						if (adjustedEdges.Contains(((XVRR)items.Next()).a()))
						{
							items.Remove();
						}
					}
				}
				// graph.xjbP on the parent here and graph.Ajbj on it after routing bracket the
				// routing of the remaining items.
				graph.xjbP(expandedNodeParent);
			}
			// The remaining outer edges are routed with no area argument, since the space has
			// already been cleared.
			if (!edgesToRoute.rr())
			{
				edgeRouting.a(edgesToRoute, this, (vAxE)null, 0);
			}
			if (expandedNodeParent != null)
			{
				graph.Ajbj(expandedNodeParent);
			}
			// expandedNode is cleared together with the other per-run fields, so the next
			// ApplyLayout has to find the expanded node again.
			edgesToRoute = null;
			hider = null;
			expandedNode = null;
			// Puts back the group data that CollectAreaElements replaced with a GroupDataWrapper.
			// If no original provider existed, the key is removed.
			if (groupDataReplaced)
			{
				if (originalGroupData != null)
				{
					graph.ujeh(LlQv.TlQ2, originalGroupData);
				}
				else
				{
					graph.Ijbk(LlQv.TlQ2);
				}
			}
		}

		private bool AdjustPortAtExpandedNode(LqyC graph, zaldaNia.Algorithms.Edge edge)
		{
			// The port is the edge end at the expanded node, and the neighbouring path point
			// decides the direction of the segment leaving it.
			bool atSource = expandedNode == edge.Source;
			qqOh edgeLayout = graph.njav(edge);
			fhpl port = (fhpl)(atSource ? edgeLayout.HqOL : edgeLayout.AqOs);
			fhpl nextPoint = (fhpl)(atSource ? edgeLayout.kqOD.ShGg().AhGX : edgeLayout.TqOI.dhG5().AhGX);
			bool horizontal = pVVU.b(port, nextPoint);
			bool vertical = pVVU.a(port, nextPoint);
			// Only axis-parallel end segments are handled. A diagonal first segment leaves the
			// port unchanged and returns false.
			if (!horizontal && !vertical)
			{
				return false;
			}
			eAYX parentLayout = graph.yj2l(expandedNodeParent);
			// The port must lie on a side of the parent's box; otherwise nothing is moved.
			int side = GetBorderSide(parentLayout, port, horizontal);
			if (side == -1)
			{
				return false;
			}
			eAYX nodeLayout = graph.yj2l(expandedNode);
			fhpl movedPort = null;
			// For a segment found by pVVU.b, the port moves along X by the gap between the node
			// and the parent on that side, and only when its Y lies strictly inside the node's
			// vertical span. For example, with the parent at X 100, the node at X 130 and the port
			// on side 8, the X of the port moves by +30, to 130.
			if (horizontal && IsStrictlyBetween(port.Y, nodeLayout.Y, nodeLayout.Y + nodeLayout.Vj2V))
			{
				double deltaX = nodeLayout.X - parentLayout.X;
				movedPort = port.ghpj((side == 8) ? deltaX : (-deltaX), 0.0);
			}
			else if (vertical && IsStrictlyBetween(port.X, nodeLayout.X, nodeLayout.X + nodeLayout.Aj2A))
			{
				// The vertical case mirrors the horizontal one with Y: side 1 adds deltaY and side
				// 2 subtracts it.
				double deltaY = nodeLayout.Y - parentLayout.Y;
				movedPort = port.ghpj(0.0, (side == 1) ? deltaY : (-deltaY));
			}
			if (movedPort != null)
			{
				if (atSource)
				{
					edgeLayout.kqOD.AhGX = movedPort;
				}
				else
				{
					edgeLayout.TqOI.AhGX = movedPort;
				}
				// The changed layout is written back, and true tells RestoreHiddenElements to drop
				// this edge from the later routing.
				graph.HjaB(edge, edgeLayout);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Returns 8 or 4 when the point lies, within 0.0001, at layout.X or at layout.X + Aj2A,
		/// and 1 or 2 when it lies at layout.Y or at layout.Y + Vj2V. Otherwise it returns -1. For
		/// example, with layout.X 100 and Aj2A 50, a point at X 150.00005 gives 4. Only X is tested
		/// when horizontal is true, and only Y otherwise.
		/// </summary>
		private static int GetBorderSide(eAYX layout, fhpl point, bool horizontal)
		{
			if (horizontal)
			{
				if (System.Math.Abs(point.X - layout.X) >= 0.0001)
				{
					if (System.Math.Abs(point.X - (layout.X + layout.Aj2A)) < 0.0001)
					{
						return 4;
					}
					return -1;
				}
				return 8;
			}
			if (System.Math.Abs(point.Y - layout.Y) >= 0.0001)
			{
				if (System.Math.Abs(point.Y - (layout.Y + layout.Vj2V)) < 0.0001)
				{
					return 2;
				}
				return -1;
			}
			return 1;
		}

		/// <summary>
		/// Both bounds are excluded, so a value equal to min or max gives false.
		/// </summary>
		private static bool IsStrictlyBetween(double value, double min, double max)
		{
			if (value > min)
			{
				return value < max;
			}
			return false;
		}

		/// <summary>
		/// Helper to retrieve the area to clear according to the current configuration.
		/// 
		/// If area nodes are marked, the parent of the expanded node is resized to the original bounds of the expanded
		/// node and the area is derived from the marked nodes. Otherwise the configured area is returned.
		/// </summary>
		private vAxE DetermineArea(LqyC graph, jAYF coreLayout)
		{
			// Marked-node mode is chosen as soon as a ul74 provider is registered, even if it
			// marks nothing. CollectAreaElements then falls back to FYRe.
			IDataProvider areaNodeMap = graph.ijb7(ul74);
			if (areaNodeMap != null)
			{
				if (expandedNode != null)
				{
					IDataProvider boundsMap = graph.ijb7(ll7Z);
					// The original bounds are looked up with the graph itself as the key, not a
					// node.
					vAxE originalBounds = ((boundsMap == null) ? null : ((vAxE)boundsMap.Get(graph)));
					double centerX;
					double centerY;
					double width;
					double height;
					// Without original bounds, the parent is shrunk to 10 by 10 around the
					// expanded node's current centre. With them, it takes their size and centre.
					// For example, bounds (0, 0, 80, 40) give the centre (40, 20) and the size 80
					// by 40.
					if (originalBounds == null)
					{
						centerX = graph.ajKU(expandedNode);
						centerY = graph.EjKF(expandedNode);
						width = 10.0;
						height = 10.0;
					}
					else
					{
						centerX = originalBounds.X + originalBounds.Width * 0.5;
						centerY = originalBounds.Y + originalBounds.Height * 0.5;
						width = originalBounds.Width;
						height = originalBounds.Height;
					}
					klQi hierarchy = new klQi(graph);
					rAp6 parent = hierarchy.MYUt(expandedNode);
					graph.Mjem(parent, width, height);
					graph.djKu(parent, centerX, centerY);
					hierarchy.TjeK();
				}
				return CollectAreaElements(graph, areaNodeMap, coreLayout);
			}
			// Without marks, the configured area is used unchanged, and no nodes are hidden.
			return FYRe;
		}

		private vAxE CollectAreaElements(LqyC graph, IDataProvider areaNodeMap, jAYF coreLayout)
		{
			// The list keeps the iteration order, and the set gives membership tests and ignores
			// duplicates.
			Cqsf areaNodes = new Cqsf();
			oqwb areaNodeSet = new oqwb();
			gqJh nodes = graph.Vjbm();
			while (nodes.vj5N())
			{
				rAp6 node = nodes.qjnJ;
				if (areaNodeMap.GetBool(node))
				{
					areaNodes.Add(node);
					areaNodeSet.Add(node);
				}
				nodes.fj57();
			}
			// If no node is marked, the configured area is returned and no hider is created, so
			// Gl7a takes the path without hidden elements.
			if (areaNodes.kqOp())
			{
				return FYRe;
			}
			klQi hierarchy = new klQi(graph);
			// The closure steps run only when klQi.XlQN(graph) is false. They add the descendants
			// of marked group nodes, then choose the area group.
			if (!klQi.XlQN(graph))
			{
				Cqsf addedNodes = new Cqsf();
				bool topLevel = false;
				gqJh areaCursor = areaNodes.iqsw();
				while (areaCursor.vj5N())
				{
					rAp6 areaNode = areaCursor.qjnJ;
					// One marked node directly under the root is enough to make the root the area
					// group.
					if (hierarchy.MYUt(areaNode) == hierarchy.kYUL)
					{
						topLevel = true;
					}
					if (hierarchy.gYU8(areaNode))
					{
						gqJh descendants = hierarchy.wYUa(areaNode).iqsw();
						while (descendants.vj5N())
						{
							if (areaNodeSet.Add(descendants.qjnJ))
							{
								addedNodes.Add(descendants.qjnJ);
							}
							descendants.fj57();
						}
					}
					areaCursor.fj57();
				}
				areaNodes.sqOo(addedNodes);
				if (topLevel)
				{
					areaGroupNode = hierarchy.kYUL;
				}
				else
				{
					areaGroupNode = FindCommonAncestor(areaNodes, hierarchy);
				}
				// Every group between an area node and the area group is added, together with all
				// of its descendants. This way the hidden set contains whole subtrees up to the
				// area group.
				gqJh ancestorCursor = areaNodes.iqsw();
				while (ancestorCursor.vj5N())
				{
					rAp6 areaNode = ancestorCursor.qjnJ;
					for (rAp6 ancestor = hierarchy.MYUt(areaNode); ancestor != areaGroupNode; ancestor = hierarchy.MYUt(ancestor))
					{
						if (areaNodeSet.Add(ancestor))
						{
							addedNodes.Add(ancestor);
						}
						gqJh descendants = hierarchy.wYUa(ancestor).iqsw();
						while (descendants.vj5N())
						{
							if (areaNodeSet.Add(descendants.qjnJ))
							{
								addedNodes.Add(descendants.qjnJ);
							}
							descendants.fj57();
						}
					}
					ancestorCursor.fj57();
				}
				areaNodes.sqOo(addedNodes);
				// A root area group is stored as null, which ApplyCoreLayout treats as "no group
				// to mark in fixedGroups".
				if (hierarchy.kYUL == areaGroupNode)
				{
					areaGroupNode = null;
				}
			}
			// Each edge touching the area is classified once, using visitedEdges. It is inner when
			// its other end is also in the area and outer otherwise. For example, an edge from
			// area node A to outside node B is outer.
			edgesToRoute = new Lqf3();
			oqwb visitedEdges = new oqwb();
			Phhn innerEdges = new Phhn();
			Phhn outerEdges = new Phhn();
			gqJh nodeCursor = areaNodes.iqsw();
			while (nodeCursor.vj5N())
			{
				rAp6 node = nodeCursor.qjnJ;
				fqJR edges = node.QApv();
				while (edges.vj5N())
				{
					zaldaNia.Algorithms.Edge edge = edges.SjnK;
					if (visitedEdges.Add(edge))
					{
						if (areaNodeSet.Contains(edge.jAye(node)))
						{
							innerEdges.Add(edge);
						}
						else
						{
							outerEdges.Add(edge);
						}
					}
					edges.fj57();
				}
				nodeCursor.fj57();
			}
			originalEdgeEnds = null;
			IDataProvider originalPaths = graph.ijb7(Tl7y);
			// Without an expanded node, the outline is derived from the area nodes and the inner
			// edges only. Outer edges are not measured, because they will be rerouted.
			if (expandedNode == null)
			{
				bYRi = sYR7(graph, areaNodes, innerEdges);
			}
			else
			{
				// Each outer edge is detached from its area-side node and reconnected to the
				// expanded node's parent. The detached node is remembered so RestoreHiddenElements
				// can reconnect the edge. A path from Tl7y, if present, is reapplied after the
				// reconnection.
				expandedNodeParent = hierarchy.MYUt(expandedNode);
				fqJR outerCursor = outerEdges.thhs();
				while (outerCursor.vj5N())
				{
					zaldaNia.Algorithms.Edge edge = outerCursor.SjnK;
					mhpm originalPath = (originalPaths != null) ? (mhpm)originalPaths.Get(edge) : null;
					if (originalEdgeEnds == null)
					{
						originalEdgeEnds = uhOT.ahOd();
					}
					if (areaNodeSet.Contains(edge.Source))
					{
						originalEdgeEnds.Set(edge, edge.Source);
						graph.xjbG(edge, expandedNodeParent, edge.Target);
					}
					else
					{
						originalEdgeEnds.Set(edge, edge.Target);
						graph.xjbG(edge, edge.Source, expandedNodeParent);
					}
					if (originalPath != null)
					{
						graph.HjaB(edge, originalPath);
					}
					outerCursor.fj57();
				}
				// When the core layout is a pVVU and group data exists, the wrapper makes the
				// parent report no group data for the run. RestoreHiddenElements puts the original
				// provider back.
				originalGroupData = graph.ijb7(LlQv.TlQ2);
				bool globalLayout = coreLayout is pVVU;
				if (originalGroupData != null && globalLayout)
				{
					graph.ujeh(LlQv.TlQ2, new dl7s.GroupDataWrapper(this));
					groupDataReplaced = true;
				}
				// With an expanded node, the area becomes the box that pVVU.a computes for it,
				// including labels when CjMj is set, instead of the outline of the marked nodes.
				FYRe = pVVU.a(expandedNode, graph, CjMj());
			}
			if (TlzK.qlzC(graph) != null)
			{
				IDataProvider nodeDataMap = graph.ijb7(TlzK.slza);
				gqJh dataCursor = areaNodes.iqsw();
				while (dataCursor.vj5N())
				{
					rAp6 node = dataCursor.qjnJ;
					// The first non-null value in area order wins, and the rest are not read.
					ihHA data = (ihHA)nodeDataMap.Get(node);
					if (data != null)
					{
						areaNodeData = data;
						break;
					}
					dataCursor.fj57();
				}
			}
			// The area nodes are hidden only after all edge classification and redirection, since
			// both need them present.
			hider = new chOO(graph);
			hider.xjbP(areaNodes);
			EnsureEdgeRouting(graph);
			fqJR routeCursor = outerEdges.thhs();
			while (routeCursor.vj5N())
			{
				zaldaNia.Algorithms.Edge edge = routeCursor.SjnK;
				XVRR routingItem = edgeRouting.a(edge);
				// By default, both ends of each outer edge are pinned. For an edge redirected at
				// its source, the target end is left free, and the source end is also freed when
				// the original end was the expanded node and Tl7y has a path for the edge. Edges
				// redirected at the target mirror this.
				if (preserveEdgeEnds)
				{
					bool fixSource = true;
					bool fixTarget = true;
					if (originalEdgeEnds != null)
					{
						rAp6 originalEnd = (rAp6)originalEdgeEnds.Get(edge);
						if (originalEnd != null)
						{
							if (edge.Source == expandedNodeParent)
							{
								fixTarget = false;
								if (originalEnd == expandedNode && originalPaths != null && originalPaths.Get(edge) != null)
								{
									fixSource = false;
								}
							}
							else if (edge.Target == expandedNodeParent)
							{
								fixSource = false;
								if (originalEnd == expandedNode && originalPaths != null && originalPaths.Get(edge) != null)
								{
									fixTarget = false;
								}
							}
						}
					}
					if (fixSource)
					{
						routingItem.b(edgeRouting.b(edge, true));
					}
					if (fixTarget)
					{
						routingItem.c(edgeRouting.b(edge, false));
					}
				}
				edgesToRoute.Add(routingItem);
				routeCursor.fj57();
			}
			hierarchy.TjeK();
			// Returns FYRe, which by now reflects either the outline set through bYRi or the
			// rectangle set for the expanded node.
			return FYRe;
		}

		private static rAp6 FindExpandedNode(LqyC graph)
		{
			// Returns the first node, in graph order, that the Ql7w provider marks true. It
			// returns null when the provider is missing or marks nothing.
			IDataProvider expandedNodeMap = graph.ijb7(Ql7w);
			if (expandedNodeMap != null)
			{
				gqJh nodes = graph.Vjbm();
				while (nodes.vj5N())
				{
					rAp6 node = nodes.qjnJ;
					if (expandedNodeMap.GetBool(node))
					{
						return node;
					}
					nodes.fj57();
				}
			}
			return null;
		}

		private NqCc CreateGroupNodeHints(LqyC graph)
		{
			// The expanded node and all of its descendants share one UlGb(null, null) instance as
			// their hint.
			NqCc hints = uhOT.chOk();
			UlGb hint = new UlGb(null, null);
			hints.Set(expandedNode, hint);
			klQi hierarchy = new klQi(graph);
			if (hierarchy.gYU8(expandedNode))
			{
				gqJh descendants = hierarchy.wYUa(expandedNode).iqsw();
				while (descendants.vj5N())
				{
					hints.Set(descendants.qjnJ, hint);
					descendants.fj57();
				}
			}
			hierarchy.TjeK();
			return hints;
		}

		internal virtual khli RYRx()
		{
			return abortHandler;
		}

		private jAYF CreateCoreLayout(LqyC graph)
		{
			sbyte strategy = (sbyte)KYRT();
			// Strategies 0 and 1 use pVVU with strategy 2 when both TlzK data and a ul74 provider
			// are present, and sVqI otherwise. Strategies 2 to 4 pass their own value to pVVU. For
			// example, strategy 1 with both present becomes pVVU(this, 2).
			switch (strategy)
			{
			case 0:
			case 1:
				if (TlzK.qlzC(graph) != null && graph.ijb7(ul74) != null)
				{
					return new pVVU(this, 2);
				}
				return new sVqI(this);
			case 2:
			case 3:
			case 4:
				return new pVVU(this, strategy);
			default:
				throw new System.InvalidOperationException("Unknown strategy.");
			}
		}

		internal virtual rAp6 mYRg()
		{
			return areaGroupNode;
		}

		internal virtual ihHA bYR5()
		{
			return areaNodeData;
		}

		internal virtual void BYRo(rAp6 node)
		{
			areaGroupNode = node;
		}

		internal virtual PVR1 XYRW()
		{
			return edgeRouting;
		}

		private void EnsureEdgeRouting(LqyC graph)
		{
			// Created at most once per run. Gl7a nulls the field at the end of the run.
			if (edgeRouting == null)
			{
				edgeRouting = new PVR1(graph, this, edgeRouterFactory);
			}
		}

		/// <summary>
		/// Returns the remaining time in milliseconds. A maximum of 5000 with 1200 elapsed gives
		/// 3800, and 6000 elapsed gives 0. An abort signalled through nYq9 gives 0 whatever the
		/// limit.
		/// </summary>
		internal virtual long QYRX()
		{
			if (abortHandler == null || !abortHandler.nYq9())
			{
				if (maximumDuration == long.MaxValue)
				{
					return long.MaxValue;
				}
				return System.Math.Max(0L, maximumDuration - (gqw7.d() - startTime));
			}
			return 0L;
		}

		internal virtual bool qYRJ()
		{
			return QYRX() > 0;
		}

		internal virtual sbyte xYRK()
		{
			return resolvedOrientation;
		}

		/// <summary>
		/// Helper function that determines the layout orientation to use given the configured orientation.
		/// 
		/// If automatic detection is configured, the orientation is derived from the graph.
		/// </summary>
		internal static sbyte a(LqyC graph, sbyte configuredOrientation)
		{
			// Only the configured value 5 triggers detection through VlAI.dlAw. Detected values 0
			// to 3 are kept, and any other detected value becomes -1. Every other configured
			// value, including the default -1, is returned unchanged.
			if (configuredOrientation == 5)
			{
				sbyte detected = (sbyte)VlAI.dlAw(graph, null);
				switch (detected)
				{
				case 0:
				case 1:
				case 2:
				case 3:
					return detected;
				default:
					return -1;
				}
			}
			return configuredOrientation;
		}

		private bool ShouldFixOverlappingEdges(LqyC graph)
		{
			// Overlap handling needs klQi.LlQM to hold, an edge routing strategy other than 1 or
			// 3, and a clear area strategy other than 0 or 1. For example, clear area strategy 2
			// with edge routing strategy 0 gives true.
			if (klQi.LlQM(graph))
			{
				if (edgeRoutingStrategy != 1 && edgeRoutingStrategy != 3 && clearAreaStrategy != 0)
				{
					return clearAreaStrategy != 1;
				}
				return false;
			}
			return false;
		}

		private static Phhn FindOverlappingEdges(LqyC graph)
		{
			klQi hierarchy = new klQi(graph);
			qqOh items = new qqOh();
			gqJh nodes = graph.Vjbm();
			while (nodes.vj5N())
			{
				rAp6 node = nodes.qjnJ;
				// Only nodes for which the hierarchy's vYUD holds become sweep items. The edge
				// segments that pass both pVVU.b tests are then added against them.
				if (hierarchy.vYUD(node))
				{
					items.Add(new dl7s.SweepItem(graph.QjaU(node)));
				}
				nodes.fj57();
			}
			hierarchy.TjeK();
			fqJR edges = graph.Cjbp();
			while (edges.vj5N())
			{
				zaldaNia.Algorithms.Edge edge = edges.SjnK;
				if (pVVU.b(edge, graph))
				{
					vAxE sourceBounds = graph.QjaU(edge.Source);
					vAxE targetBounds = graph.QjaU(edge.Target);
					ohmq segments = graph.hja6(edge).ShpT();
					while (segments.vj5N())
					{
						AA4F segment = segments.xYv3;
						if (pVVU.b(segment))
						{
							items.Add(new dl7s.SweepItem(segment, edge, sourceBounds, targetBounds));
						}
						segments.fj57();
					}
				}
				edges.fj57();
			}
			Phhn overlappingEdges = new Phhn();
			oqwb reportedEdges = new oqwb();
			// The sweep reports candidate pairs to the collector, which keeps each conflicting
			// edge only once.
			lAu0.MAu6(items, new dl7s.OverlapCollector(reportedEdges, overlappingEdges));
			return overlappingEdges;
		}

		private void ApplyCoreLayout(LqyC graph, jAYF coreLayout)
		{
			if (klQi.LlQM(graph))
			{
				NqCc fixedGroups = uhOT.chOk();
				klQi hierarchy = new klQi(graph);
				// With TlzK data and an sVqI core layout, the area group is dropped, so no group
				// is marked in fixedGroups.
				if (TlzK.qlzC(graph) != null && areaGroupNode != null && coreLayout is sVqI)
				{
					areaGroupNode = null;
				}
				// The area group and every ancestor up to the top are marked, for the Ql4L.Tl4n
				// stage and the edge label pass.
				for (rAp6 group = areaGroupNode; group != null; group = hierarchy.MYUt(group))
				{
					fixedGroups.SetBool(group, true);
				}
				hierarchy.TjeK();
				// The caller's Tl4n provider is saved so it can be restored or removed once the
				// layout has finished.
				IDataProvider originalGroupHints = graph.ijb7(Ql4L.Tl4n);
				graph.ujeh(Ql4L.Tl4n, Jh3E.nh3o(fixedGroups));
				XqXT edgeInfo = uhOT.ahOd();
				// The core layout runs inside the chain HVAJ, Ql4L, wlkW, pVA8. The edgeInfo map
				// is shared so wlkW can read what HVAJ recorded per edge.
				pVA8 coreStage = new pVA8(coreLayout, edgeRouting, edgeInfo);
				new HVAJ(new Ql4L(new dl7s.wlkW(coreStage, edgeInfo)), edgeRouting, edgeInfo, coreStage).ApplyLayout(graph);
				if (EjzV() && coreLayout is sVqI)
				{
					vAxE area = FYRe;
					Lqf3 crossingEdges = new Lqf3();
					fqJR edges = graph.Cjbp();
					while (edges.vj5N())
					{
						zaldaNia.Algorithms.Edge edge = edges.SjnK;
						ohmq segments = graph.hja6(edge).ShpT();
						while (segments.vj5N())
						{
							// An edge is queued at most once: the first segment that satisfies
							// vjxN with the area stops the scan of that edge.
							if (segments.xYv3.vjxN(area))
							{
								crossingEdges.Add(edgeRouting.b(edge));
								break;
							}
							segments.fj57();
						}
						edges.fj57();
					}
					edgeRouting.a(crossingEdges, this, FYRe, a(resolvedOrientation));
				}
				if (considerEdgeLabels)
				{
					a(graph, fixedGroups, FYRe);
				}
				if (originalGroupHints != null)
				{
					graph.ujeh(Ql4L.Tl4n, originalGroupHints);
				}
				else
				{
					graph.Ijbk(Ql4L.Tl4n);
				}
			}
			else
			{
				// Without klQi.LlQM, the core layout runs alone, with no marking of groups, no
				// rerouting and no extra label pass.
				coreLayout.ApplyLayout(graph);
			}
		}

		internal static sbyte a(sbyte layoutOrientation)
		{
			// Orientations 1 and 3 map to 2, orientations 0 and 2 map to 1, and anything else,
			// including -1, maps to 0.
			switch (layoutOrientation)
			{
			case 1:
			case 3:
				return 2;
			case 0:
			case 2:
				return 1;
			default:
				return 0;
			}
		}

		/// <summary>
		/// Helper that places the labels of edges between different groups, optionally while a temporary node blocks
		/// the given area.
		/// </summary>
		internal static void a(LqyC graph, IDataProvider fixedGroups, vAxE area)
		{
			klQi hierarchy = new klQi(graph);
			oqwb labels = new oqwb();
			fqJR edges = graph.Cjbp();
			while (edges.vj5N())
			{
				zaldaNia.Algorithms.Edge edge = edges.SjnK;
				rAp6 sourceGroup = hierarchy.MYUt(edge.Source);
				rAp6 targetGroup = hierarchy.MYUt(edge.Target);
				// A label is collected when its edge joins two different groups, at least one of
				// which is non-null and not marked in fixedGroups, and their common group is null
				// or marked. For example, an edge from marked group G to unmarked group H whose
				// common parent is marked has its labels collected.
				bool sourceOutside = sourceGroup != null && !fixedGroups.GetBool(sourceGroup);
				bool targetOutside = targetGroup != null && !fixedGroups.GetBool(targetGroup);
				if (sourceGroup != targetGroup && (sourceOutside || targetOutside))
				{
					rAp6 commonGroup = hierarchy.fYUy(sourceGroup, targetGroup);
					if (commonGroup == null || fixedGroups.GetBool(commonGroup))
					{
						PAYe[] edgeLabels = graph.tj2G(edge);
						if (edgeLabels != null)
						{
							for (int index = 0; index < edgeLabels.Length; index++)
							{
								labels.Add(edgeLabels[index]);
							}
						}
					}
				}
				edges.fj57();
			}
			if (!labels.rr())
			{
				// A temporary node with the area's size and location is created while labels are
				// placed. It is removed right after PVR1.a, so it exists only during that call.
				rAp6 blocker = null;
				if (area != null)
				{
					blocker = graph.tjbA();
					graph.Mjem(blocker, (Bhm5)area);
					graph.Hje1(blocker, area.Location);
				}
				PVR1.a(graph, (System.Collections.Generic.ISet<object>)labels);
				if (blocker != null)
				{
					graph.ejbq(blocker);
				}
			}
			hierarchy.TjeK();
		}

		private void FindAreaGroupNode(LqyC graph)
		{
			// An area group already set by CollectAreaElements or BYRo takes precedence over the
			// ul7Q marks.
			if (areaGroupNode != null)
			{
				return;
			}
			if (klQi.LlQM(graph))
			{
				IDataProvider areaGroupMap = graph.ijb7(ul7Q);
				if (areaGroupMap != null)
				{
					IDataProvider groupNodeMap = graph.ijb7(LlQv.KlQe);
					gqJh nodes = graph.Vjbm();
					while (nodes.vj5N())
					{
						rAp6 node = nodes.qjnJ;
						// A node qualifies only when both ul7Q and LlQv.KlQe mark it, and the
						// first such node in graph order is used.
						if (areaGroupMap.GetBool(node) && groupNodeMap.GetBool(node))
						{
							areaGroupNode = node;
							return;
						}
						nodes.fj57();
					}
				}
			}
		}

		private static rAp6 FindCommonAncestor(Cqsf nodes, klQi hierarchy)
		{
			if (nodes.Count == 0)
			{
				return null;
			}
			rAp6 root = hierarchy.kYUL;
			NqCc depths = uhOT.chOk();
			gqJh cursor = nodes.iqsw();
			rAp6 node = cursor.qjnJ;
			if (node == root)
			{
				return root;
			}
			// Depths are recorded along the first node's ancestor chain: the node gets 1, its
			// parent 2, and so on up to the root. Unvisited nodes read as 0.
			int level = 1;
			while (node != root)
			{
				depths.SetInt(node, level++);
				node = hierarchy.MYUt(node);
			}
			if (root != null)
			{
				depths.SetInt(root, level);
			}
			rAp6 ancestor = hierarchy.MYUt(cursor.qjnJ);
			cursor.fj57();
			while (ancestor != root && cursor.vj5N())
			{
				node = cursor.qjnJ;
				if (node == root)
				{
					return root;
				}
				// A node with a depth lower than the current candidate's is walked upwards,
				// marking each step with 1, until a node on the recorded chain is reached. That
				// node replaces the candidate if it lies higher. For example, with n1 at 1, P at
				// 2, Q at 3 and the root at 4, the candidate starts as P. A node m under Q then
				// climbs to Q at depth 3, so Q becomes the candidate.
				if (depths.GetInt(node) < depths.GetInt(ancestor))
				{
					while (depths.GetInt(node) == 0)
					{
						depths.SetInt(node, 1);
						node = hierarchy.MYUt(node);
					}
					if (depths.GetInt(node) != 1 && depths.GetInt(node) > depths.GetInt(ancestor))
					{
						ancestor = node;
					}
				}
				else
				{
					// A node already on or above the candidate's chain moves the candidate to that
					// node's parent.
					ancestor = hierarchy.MYUt(node);
				}
				cursor.fj57();
			}
			return ancestor;
		}

		/// <summary>
		/// Reads owner.expandedNode at every call, so the marking follows whatever node is stored
		/// when the layout queries it.
		/// </summary>
		private sealed class ExpandedNodeMarker : DataProviderBase
		{
			private readonly dl7s owner;

			public ExpandedNodeMarker(dl7s owner)
			{
				this.owner = owner;
			}

			public override bool GetBool(object item)
			{
				return item == (object)owner.expandedNode;
			}
		}

		/// <summary>
		/// Reports no group data for the expanded node's parent and passes every other item to the
		/// original provider.
		/// </summary>
		private sealed class GroupDataWrapper : DataProviderBase
		{
			private readonly dl7s owner;

			public GroupDataWrapper(dl7s owner)
			{
				this.owner = owner;
			}

			public override object Get(object item)
			{
				if (item == (object)owner.expandedNodeParent)
				{
					return null;
				}
				return owner.originalGroupData.Get(item);
			}
		}

		/// <summary>
		/// Lets Gl7a run as a jAYF stage inside the UlGd wrapper that ApplyLayout creates.
		/// </summary>
		private sealed class CoreLayoutStage : jAYF
		{
			private readonly dl7s owner;

			public void ApplyLayout(LqyC graph)
			{
				owner.Gl7a(graph);
			}

			internal CoreLayoutStage(dl7s owner)
			{
				this.owner = owner;
			}
		}

		private sealed class OverlapCollector : lAu0.wAuB
		{
			private readonly oqwb reportedEdges;

			private readonly Phhn overlappingEdges;

			public OverlapCollector(oqwb reportedEdges, Phhn overlappingEdges)
			{
				this.reportedEdges = reportedEdges;
				this.overlappingEdges = overlappingEdges;
			}

			public void Ej2q(object first, object second)
			{
				dl7s.SweepItem firstItem = (dl7s.SweepItem)first;
				dl7s.SweepItem secondItem = (dl7s.SweepItem)second;
				// Conflicts needs exactly one of the two items to carry an edge, so the edge is
				// taken from whichever item has one.
				if (dl7s.SweepItem.Conflicts(firstItem, secondItem))
				{
					zaldaNia.Algorithms.Edge edge = firstItem.HasEdge() ? firstItem.edge : secondItem.edge;
					if (reportedEdges.Add(edge))
					{
						overlappingEdges.Add(edge);
					}
				}
			}
		}

		/// <summary>
		/// A node item holds only its box. A segment item also holds the segment's edge and the
		/// boxes of that edge's end nodes.
		/// </summary>
		private class SweepItem : pAuO
		{
			private vAxE bounds;

			private vAxE sourceBounds;

			private vAxE targetBounds;

			internal zaldaNia.Algorithms.Edge edge;

			internal SweepItem(vAxE bounds)
			{
				this.bounds = bounds;
			}

			internal SweepItem(AA4F segment, zaldaNia.Algorithms.Edge edge, vAxE sourceBounds, vAxE targetBounds)
			{
				bounds = segment.Oje4;
				this.sourceBounds = sourceBounds;
				this.targetBounds = targetBounds;
				this.edge = edge;
			}

			[System.Runtime.CompilerServices.SpecialName]
			public virtual vAxE sjev()
			{
				return bounds;
			}

			internal bool HasEdge()
			{
				return edge != null;
			}

			internal static bool Conflicts(dl7s.SweepItem first, dl7s.SweepItem second)
			{
				// An item never conflicts with itself, and two node items or two segment items
				// never conflict.
				if (first == second || first.HasEdge() == second.HasEdge())
				{
					return false;
				}
				dl7s.SweepItem nodeItem = first.HasEdge() ? second : first;
				dl7s.SweepItem edgeItem = first.HasEdge() ? first : second;
				// No conflict is reported when vAxE.jAx2 holds for the node's box and either end
				// node's box of the segment's edge.
				if (vAxE.jAx2(nodeItem.bounds, edgeItem.sourceBounds))
				{
					return false;
				}
				return !vAxE.jAx2(nodeItem.bounds, edgeItem.targetBounds);
			}
		}

		internal class wlkW : nAvr
		{
			private readonly IDataProvider edgeInfo;

			internal wlkW(jAYF coreLayout, IDataProvider edgeInfo) : base(coreLayout)
			{
				this.edgeInfo = edgeInfo;
			}

			public override void ApplyLayout(LqyC graph)
			{
				// The wrapped layout runs first through Yji9. Afterwards, edges with an HVAJ.uVAL
				// entry have their ends checked.
				Yji9(graph);
				fqJR edges = graph.Cjbp();
				while (edges.vj5N())
				{
					zaldaNia.Algorithms.Edge edge = edges.SjnK;
					HVAJ.uVAL info = (HVAJ.uVAL)edgeInfo.Get(edge);
					if (info != null)
					{
						mhpm path = graph.hja6(edge);
						qqOh edgeLayout = graph.tja0(edge);
						// The source end is touched only when cVAa is set. The first segment must
						// be KjxF with the source point on the top or bottom of the node box, or
						// njx9 with the point on the left or right, and then bqOR receives the
						// current source point. The target end mirrors this with FVAD, the last
						// segment and XqOG.
						if (info.cVAa != null)
						{
							AA4F firstSegment = path.chp0(0);
							if ((firstSegment.KjxF() && IsOnTopOrBottom(graph, edge, true)) || (firstSegment.njx9() && IsOnLeftOrRight(graph, edge, true)))
							{
								edgeLayout.bqOR(graph.ajbS(edge));
							}
						}
						if (info.FVAD != null)
						{
							AA4F lastSegment = path.chp0(path.Khp2() - 1);
							if ((lastSegment.KjxF() && IsOnTopOrBottom(graph, edge, false)) || (lastSegment.njx9() && IsOnLeftOrRight(graph, edge, false)))
							{
								edgeLayout.XqOG(graph.wjaN(edge));
							}
						}
						graph.hjaE(edge, edgeLayout);
					}
					edges.fj57();
				}
			}

			/// <summary>
			/// True when the point's rhp3 lies within BAxN to BAxN + Width, inclusive, and its LhpO
			/// is at or beyond cAx7 or cAx7 + Height. For a box with BAxN 0, Width 40, cAx7 0 and
			/// Height 20, the point (10, 20) gives true and the point (10, 10) gives false.
			/// </summary>
			private static bool IsOnTopOrBottom(LqyC graph, zaldaNia.Algorithms.Edge edge, bool atSource)
			{
				rAp6 node = atSource ? edge.Source : edge.Target;
				vAxE box = graph.QjaU(node);
				fhpl point = atSource ? graph.ajbS(edge) : graph.wjaN(edge);
				if (point.rhp3 >= box.BAxN && point.rhp3 <= box.BAxN + box.Width)
				{
					return point.LhpO <= box.cAx7 || point.LhpO >= box.cAx7 + box.Height;
				}
				return false;
			}

			/// <summary>
			/// Mirrors IsOnTopOrBottom with the axes swapped: LhpO must lie within cAx7 to cAx7 +
			/// Height, and rhp3 must be at or beyond BAxN or BAxN + Width.
			/// </summary>
			private static bool IsOnLeftOrRight(LqyC graph, zaldaNia.Algorithms.Edge edge, bool atSource)
			{
				rAp6 node = atSource ? edge.Source : edge.Target;
				vAxE box = graph.QjaU(node);
				fhpl point = atSource ? graph.ajbS(edge) : graph.wjaN(edge);
				if (point.LhpO >= box.cAx7 && point.LhpO <= box.cAx7 + box.Height)
				{
					return point.rhp3 >= box.BAxN + box.Width || point.rhp3 <= box.BAxN;
				}
				return false;
			}
		}
	}
}
