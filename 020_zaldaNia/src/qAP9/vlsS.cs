/*
 * Places edge ports along node sides in a layered graph and writes each port location through
 * graph.sjai (source end) or graph.PjaM (target end). njip first splits every edge listed in its
 * source node's ljgM data by a temporary dummy node and records each node's layer and position. It
 * then visits every node of type 0, 12 or 13: it sorts and regroups that node's ungrouped in-edges
 * and out-edges, files them into side segments, sizes gaps and spacing under grid or
 * edge-thickness rules, and assigns ports. Grouped edges then copy their representative's port,
 * and the split edges are rejoined before the dummies are removed. The NodeInfo records that njip
 * leaves in nodeInfos let SYO3, which must run afterwards, spread flexible ports between fixed
 * (strong) ones. grid and the group provider must be set through their internal setters before
 * njip runs.
 */
using System;
using System.Collections.Generic;
using zaldaNia.Algorithms;

namespace qAP9 {
	/// <summary>
	/// Holds the settings used by the port pass, plus the per-node NodeInfo records that njip hands
	/// on to SYO3 through nodeInfos.
	/// </summary>
	public class vlsS : ClaR {
		/// <summary>
		/// The border gap ratio.
		/// </summary>
		private double borderGapRatio = 0.5;

		/// <summary>
		/// Queried for each visited node in njip. It is used without a null check there, so QYOY
		/// must be called first.
		/// </summary>
		private Nq0S additionalGroupProvider;

		/// <summary>
		/// Used without a null check in njip. b() switches grid handling on, a() gives the step for
		/// grid slots, and a(node, graph) == 0 means this node gets no grid treatment.
		/// </summary>
		private Hqjg grid;

		/// <summary>
		/// Passed together with offsetKey to the layout's SYmZ in GetOffset, which shifts where
		/// grid snapping is centred.
		/// </summary>
		private sbyte offsetMode;

		private int offsetKey;

		/// <summary>
		/// Assigned only in njip and read in SYO3, so SYO3 depends on njip having run first.
		/// </summary>
		private NqCc nodeInfos;

		/// <summary>
		/// When false, no NodeInfo is made and SYO3 returns at once. In njip, edges whose
		/// constraint reports VjIt() are then kept out of the side segments.
		/// </summary>
		private bool strongPortsEnabled = true;

		/// <summary>
		/// Gets the border gap ratio. Default value is 0.5.
		/// </summary>
		public virtual double hYOm() {
			return borderGapRatio;
		}

		/// <exception cref="ArgumentException">if the ratio is negative.</exception>
		public virtual void jYOp(double c) {
			// Zero passes this check. It makes UjyY return 0 for sides with more than one edge, so
			// the outer ports sit on the side ends.
			if (c < 0.0) {
				throw new System.ArgumentException("Border gap ratio must be non-negative: " + c);
			}
			this.borderGapRatio = c;
		}

		internal virtual void QYOY(Nq0S c) {
			this.additionalGroupProvider = c;
		}

		internal virtual void qYOu(Hqjg c) {
			this.grid = c;
		}

		internal virtual void gYO9(sbyte c) {
			this.offsetMode = c;
		}

		public virtual bool eYOP() {
			return this.strongPortsEnabled;
		}

		public virtual void HYOj(bool c) {
			this.strongPortsEnabled = c;
		}

		internal virtual void GYOU(int c) {
			this.offsetKey = c;
		}

		/// <summary>
		/// Runs in four phases: split and index, order edges per node, place ports per side, then
		/// rejoin split edges. Phase two needs the complete index arrays, which is why the layers
		/// are walked twice.
		/// </summary>
		public virtual void njip([NotNull] LqyC graph, [NotNull] TVhJ layers, [NotNull] pVhg ldp, [NotNull] Iqqv itemFactory) {
			// Holds every dummy created, in creation order, so both clean-up loops at the end can
			// find them.
			IList<object> dummyNodes = new Lqf3(64);
			int portCount = 0;
			// Sums DjgN() over all nodes. The arrays below reserve portCount / 2 slots for dummies
			// beyond the original node count.
			gqJh nodeCursor = graph.Vjbm();
			while (nodeCursor.vj5N()) {
				portCount += ldp.rjgw(nodeCursor.qjnJ).DjgN();
				nodeCursor.fj57();
			}
			// Indexed by mApJ(). Dummy indices must follow the original nodes contiguously,
			// because replacedEdges is indexed by mApJ() - originalNodeCount.
			int[] layerIndices = new int[graph.qAm8() + (portCount / 2)];
			int[] positions = new int[graph.qAm8() + (portCount / 2)];
			int originalNodeCount = graph.qAm8();
			zaldaNia.Algorithms.Edge[] replacedEdges = new zaldaNia.Algorithms.Edge[portCount / 2];
			// Grows to the largest degree seen on a real node or a split target; it sizes the edge
			// buffer, with 2 as the floor.
			int maxDegree = 2;
			for (int layerIndex = 0; layerIndex < layers.Size(); layerIndex++) {
				int position = 0;
				for (HhGx cell = layers.Hjgy(layerIndex).fj5h.kqOD; cell != null; cell = cell.ShGg()) {
					rAp6 node = (rAp6)cell.AhGX;
					layerIndices[node.mApJ()] = layerIndex;
					positions[node.mApJ()] = position;
					oVhv nodeData = ldp.rjgw(node);
					if (nodeData.DjgN() > 0) {
						for (HhGx edgeCell = nodeData.ljgM(); edgeCell != null; edgeCell = edgeCell.ShGg()) {
							zaldaNia.Algorithms.Edge edge = (zaldaNia.Algorithms.Edge)edgeCell.AhGX;
							// Only the source end creates a dummy, so each listed edge is split
							// once even though it appears at both of its nodes.
							if ((object)edge.Source != (object)node) {
								continue;
							}
							rAp6 dummy = graph.tjbA();
							EqhX edgeData = ldp.Ajgf(edge);
							dummyNodes.Add(dummy);
							// The two factory calls join the edge's ends through the dummy. pjtc()
							// flips which of njtV and ojtq links which end, and also whether XApW
							// or YAp5 of the target feeds maxDegree.
							if (!edgeData.pjtc()) {
								itemFactory.njtV(node, dummy, edge, true, false);
								rAp6 target = edge.Target;
								itemFactory.ojtq(target, dummy, edge, true, false);
								maxDegree = System.Math.Max(maxDegree, target.XApW());
							} else {
								itemFactory.ojtq(dummy, node, edge, false, true);
								rAp6 target = edge.Target;
								itemFactory.njtV(dummy, target, edge, false, true);
								maxDegree = System.Math.Max(maxDegree, target.YAp5());
							}
							maxDegree = System.Math.Max(2, maxDegree);
							// A dummy gets position -1 and layer -(layerIndex + 1), so layer 0
							// becomes -1 instead of colliding with the real layer 0.
							positions[dummy.mApJ()] = -1;
							layerIndices[dummy.mApJ()] = -(layerIndex + 1);
							// Records the edge the dummy replaces; the rejoin loop reads it back
							// through the same index.
							replacedEdges[dummy.mApJ() - originalNodeCount] = edge;
						}
					}
					maxDegree = System.Math.Max(maxDegree, System.Math.Max(node.YAp5(), node.XApW()));
					position++;
				}
			}
			// Per-edge arrays indexed by nAyb(). aqqy fills and reads them, and the side loops
			// below overwrite them as edges are placed.
			sbyte[] sourceSides = new sbyte[graph.E];
			sbyte[] targetSides = new sbyte[graph.E];
			int[] sourcePositions = new int[graph.E];
			int[] targetPositions = new int[graph.E];
			// The layerOrder comparers sort one node's in-edges or out-edges. The sideOrder
			// comparers, built from the same arrays, drive the regrouping and side reassignment.
			aqqy layerOrder = aqqy.a(graph, layers, ldp, layerIndices, positions, sourceSides, sourcePositions, targetSides, targetPositions, (sbyte)1, (sbyte)0);
			IComparer<object> sourceComparer = layerOrder.a(true, ldp);
			IComparer<object> targetComparer = layerOrder.a(false, ldp);
			IComparer<object> sourceTieComparer = layerOrder.a(true);
			IComparer<object> targetTieComparer = layerOrder.a(false);
			aqqy sideOrder = aqqy.a(layerIndices, positions, sourceSides, sourcePositions, targetSides, targetPositions, (sbyte)3, (sbyte)3);
			// Here a(true) serves the target side and a(false) the source side, the reverse of the
			// layerOrder calls above.
			IComparer<object> targetSideComparer = sideOrder.a(true);
			IComparer<object> sourceSideComparer = sideOrder.a(false);
			zaldaNia.Algorithms.Edge[] buffer = new zaldaNia.Algorithms.Edge[maxDegree];
			// edgeList is refilled for every node's edge side; spareCells keeps surplus cells for
			// reuse instead of dropping them.
			qqOh edgeList = new qqOh();
			qqOh spareCells = new qqOh();
			this.nodeInfos = uhOT.chOk();
			// These map a non-representative grouped edge to the first edge seen with the same
			// group key at this node. Mapped edges are excluded from sorting and get their
			// partner's port later.
			XqXT sourceGroupPartners = uhOT.ahOd();
			XqXT targetGroupPartners = uhOT.ahOd();
			CAMh groupRepresentatives = uhOT.ehOg();
			for (int layerIndex = 0; layerIndex < layers.Size(); layerIndex++) {
				for (HhGx cell = layers.Hjgy(layerIndex).fj5h.kqOD; cell != null; cell = cell.ShGg()) {
					rAp6 node = (rAp6)cell.AhGX;
					Phhn groupedEdges = new Phhn();
					for (fqJR edges = node.QApv(); edges.vj5N(); edges.fj57()) {
						zaldaNia.Algorithms.Edge edge = edges.SjnK;
						// A null key means the edge is not grouped at this node and takes part in
						// normal placement.
						HqUs.MqFY groupKey = HqUs.a(node, edge, ldp);
						if (groupKey == null) {
							continue;
						}
						zaldaNia.Algorithms.Edge representative = (zaldaNia.Algorithms.Edge)groupRepresentatives.Get(groupKey);
						if (representative == null) {
							groupRepresentatives.Set(groupKey, edge);
						} else {
							if ((object)edge.Source != (object)node) {
								targetGroupPartners.Set(edge, representative);
							} else {
								sourceGroupPartners.Set(edge, representative);
							}
							groupedEdges.Add(edge);
						}
					}
					oq3u extraGroups = null;
					// Any extra segments are sized and spaced on each side alongside the node's
					// own segments, but no ports are assigned from them in this pass.
					if (this.additionalGroupProvider.a(node)) {
						extraGroups = this.additionalGroupProvider.a(graph, node, ldp);
					}
					// Only node types 0, 12 and 13 get side segments and port placement. Other
					// nodes still have their grouped edges copied below.
					int nodeType = (sbyte)ldp.rjgw(node).Wjg7;
					if (nodeType == 0 || nodeType == 12 || nodeType == 13) {
						Fq6J groups = new Fq6J(node, graph, this.grid, ldp);
						OVzP targetSide0Segment = groups.Ajt4(0);
						OVzP targetSide1Segment = groups.ojtS(1);
						OVzP targetSide3Segment = groups.ejtQ(3);
						int count = 0;
						// Collects the in-edges that have no group partner into the buffer; buffer
						// capacity relies on the maxDegree computed above.
						for (zaldaNia.Algorithms.Edge inEdge = node.CApn; inEdge != null; inEdge = inEdge.cAyg) {
							if (targetGroupPartners.Get(inEdge) == null) {
								buffer[count++] = inEdge;
							}
						}
						if (count > 0) {
							// Two sort passes run over the same range, with the tie comparer last.
							Mqfm.b((System.Array)buffer, 0, count, targetComparer);
							Mqfm.b((System.Array)buffer, 0, count, targetTieComparer);
							// Overwrites existing list cells first. Once they run out, a cell is
							// taken from spareCells, or a new one is appended when spareCells is
							// empty (kqOp() true).
							HhGx listCell = edgeList.kqOD;
							for (int index = 0; index < count; index++) {
								if (listCell == null) {
									if (!spareCells.kqOp()) {
										listCell = spareCells.kqOD;
										spareCells.WqOM(listCell);
										edgeList.MqOP(listCell);
									} else {
										listCell = edgeList.XqOG(null);
									}
								}
								listCell.AhGX = buffer[index];
								listCell = listCell.ShGg();
							}
							// Cells left over from a node with more edges are moved to spareCells,
							// so edgeList holds exactly count edges.
							while (listCell != null) {
								HhGx next = listCell.ShGg();
								edgeList.WqOM(listCell);
								spareCells.MqOP(listCell);
								listCell = next;
							}
							// Regrouping must come first: ReassignSides then moves the leading
							// edges marked -2 among the ordered remainder and writes new side
							// constraints for them.
							this.RegroupSideEdges(edgeList, targetSideComparer, targetSides, targetPositions);
							this.ReassignSides(itemFactory, edgeList, targetSideComparer, targetSides, targetPositions, false, ldp);
							int inPosition = 0;
							for (listCell = edgeList.kqOD; listCell != null; listCell = listCell.ShGg()) {
								zaldaNia.Algorithms.Edge edge = (zaldaNia.Algorithms.Edge)listCell.AhGX;
								Jlly constraint = ldp.Ajgf(edge).yjtk();
								// No constraint, vjIS() or JjIa() sends the edge to the side-0
								// segment with side value 0; WjIf() gives 1 and TjIZ() gives -1.
								if (constraint == null || constraint.vjIS() || constraint.JjIa()) {
									// With strong ports disabled, an edge whose constraint has
									// VjIt() still gets its side and position recorded but is not
									// added to any segment.
									if (constraint == null || this.strongPortsEnabled || !constraint.VjIt()) {
										targetSide0Segment.YjCz(edge);
									}
									targetSides[edge.nAyb()] = 0;
								} else if (constraint.WjIf()) {
									if (this.strongPortsEnabled || !constraint.VjIt()) {
										targetSide1Segment.YjCz(edge);
									}
									targetSides[edge.nAyb()] = 1;
								} else if (constraint.TjIZ()) {
									if (this.strongPortsEnabled || !constraint.VjIt()) {
										targetSide3Segment.Mjrq(edge);
									}
									targetSides[edge.nAyb()] = -1;
								}
								// Target positions count 1, 2, 3, … in list order; 0 stays
								// reserved for edges not yet positioned, which RegroupSideEdges
								// relies on.
								targetPositions[edge.nAyb()] = ++inPosition;
							}
						}
						// Out-edges use the side-2 segment for the default case, and the source
						// variants of the same constraint tests.
						OVzP sourceSide2Segment = groups.Ajt4(2);
						OVzP sourceSide1Segment = groups.ejtQ(1);
						OVzP sourceSide3Segment = groups.ojtS(3);
						count = 0;
						for (zaldaNia.Algorithms.Edge outEdge = node.GApt; outEdge != null; outEdge = outEdge.gAyd) {
							if (sourceGroupPartners.Get(outEdge) == null) {
								buffer[count++] = outEdge;
							}
						}
						if (count > 0) {
							Mqfm.b((System.Array)buffer, 0, count, sourceComparer);
							Mqfm.b((System.Array)buffer, 0, count, sourceTieComparer);
							HhGx listCell = edgeList.kqOD;
							for (int index = 0; index < count; index++) {
								if (listCell == null) {
									if (!spareCells.kqOp()) {
										listCell = spareCells.kqOD;
										spareCells.WqOM(listCell);
										edgeList.MqOP(listCell);
									} else {
										listCell = edgeList.XqOG(null);
									}
								}
								listCell.AhGX = buffer[index];
								listCell = listCell.ShGg();
							}
							while (listCell != null) {
								HhGx next = listCell.ShGg();
								edgeList.WqOM(listCell);
								spareCells.MqOP(listCell);
								listCell = next;
							}
							this.RegroupSideEdges(edgeList, sourceSideComparer, sourceSides, sourcePositions);
							this.ReassignSides(itemFactory, edgeList, sourceSideComparer, sourceSides, sourcePositions, true, ldp);
							int outPosition = 0;
							for (listCell = edgeList.kqOD; listCell != null; listCell = listCell.ShGg()) {
								zaldaNia.Algorithms.Edge edge = (zaldaNia.Algorithms.Edge)listCell.AhGX;
								Jlly constraint = ldp.Ajgf(edge).yjt7();
								// Here XjI8() selects the default segment where the target side
								// tested JjIa().
								if (constraint == null || constraint.vjIS() || constraint.XjI8()) {
									if (constraint == null || this.strongPortsEnabled || !constraint.VjIt()) {
										sourceSide2Segment.Mjrq(edge);
									}
									sourceSides[edge.nAyb()] = 0;
								} else if (constraint.WjIf()) {
									if (this.strongPortsEnabled || !constraint.VjIt()) {
										sourceSide1Segment.YjCz(edge);
									}
									sourceSides[edge.nAyb()] = 1;
								} else if (constraint.TjIZ()) {
									if (this.strongPortsEnabled || !constraint.VjIt()) {
										sourceSide3Segment.Mjrq(edge);
									}
									sourceSides[edge.nAyb()] = -1;
								}
								sourcePositions[edge.nAyb()] = ++outPosition;
								// Source positions advance by two per edge, giving 1, 3, 5, ….
								outPosition++;
							}
						}
						NodeInfo info;
						// Only type-0 nodes with strong ports enabled get a NodeInfo, so SYO3
						// ignores the other node types.
						if (this.strongPortsEnabled && nodeType == 0) {
							info = new NodeInfo(node, ldp, groups);
							this.nodeInfos.Set(node, info);
						} else {
							info = null;
						}
						for (int side = 0; side < 4; side++) {
							OVzP firstSegment = groups.ojtS(side);
							OVzP secondSegment = groups.Ajt4(side);
							OVzP thirdSegment = groups.ejtQ(side);
							// yjtz gives the usable length of this side; it shrinks below when
							// thick edges fit.
							double sideLength = groups.yjtz(side);
							int edgeCount = firstSegment.djrH() + secondSegment.djrH() + thirdSegment.djrH();
							OVzP extraFirst = null;
							OVzP extraSecond = null;
							OVzP extraThird = null;
							if (extraGroups != null) {
								extraFirst = extraGroups.ojtS(side);
								extraSecond = extraGroups.Ajt4(side);
								extraThird = extraGroups.ejtQ(side);
								edgeCount += extraFirst.djrH() + extraSecond.djrH() + extraThird.djrH();
							}
							// Thickness only counts when the grid does not apply to this node.
							// Example: side 40 with edges 4 + 6 thick leaves 30 for gaps and
							// spacing. If the total exceeds the side, the length stays and
							// a(false) is called on every segment instead.
							if (HasThickEdges(node, ldp) && (!this.grid.b() || (sbyte)this.grid.a(node, graph) == 0)) {
								double thickness = 0.0;
								thickness += GetEdgesThickness(firstSegment.FjrA(), ldp);
								thickness += GetEdgesThickness(secondSegment.FjrA(), ldp);
								thickness += GetEdgesThickness(thirdSegment.FjrA(), ldp);
								if (extraGroups != null) {
									thickness += GetEdgesThickness(extraFirst.FjrA(), ldp);
									thickness += GetEdgesThickness(extraSecond.FjrA(), ldp);
									thickness += GetEdgesThickness(extraThird.FjrA(), ldp);
								}
								if (thickness <= sideLength) {
									sideLength -= thickness;
								} else {
									((yq2l)firstSegment).a(false);
									((yq2l)secondSegment).a(false);
									((yq2l)thirdSegment).a(false);
									if (extraGroups != null) {
										((yq2l)extraFirst).a(false);
										((yq2l)extraSecond).a(false);
										((yq2l)extraThird).a(false);
									}
								}
							}
							// Sides with no edges are skipped, which keeps edgeCount - 1 in the
							// spacing formulas at least 0.
							if (edgeCount <= 0) {
								continue;
							}
							double borderGap = UjyY(graph, ldp, node, side, sideLength, edgeCount);
							double startGap;
							double endGap;
							// With grid handling on this node, each end gets its own snapped gap.
							// For sides 2 and 3 the start and end helpers are swapped, so the
							// segments run in the opposite direction there.
							if (this.grid.b() && (sbyte)this.grid.a(node, graph) != 0) {
								llfP layout = ldp.rjgw(node).UjgD();
								if (side == 3 || side == 2) {
									startGap = this.GetEndGap(graph, node, borderGap, sideLength, side, edgeCount, layout);
									endGap = this.GetStartGap(graph, node, borderGap, sideLength, side, edgeCount, layout);
								} else {
									startGap = this.GetStartGap(graph, node, borderGap, sideLength, side, edgeCount, layout);
									endGap = this.GetEndGap(graph, node, borderGap, sideLength, side, edgeCount, layout);
								}
							} else {
								startGap = endGap = borderGap;
							}
							double averageGap = (startGap + endGap) * 0.5;
							double spacing = ejyu(graph, ldp, node, side, sideLength, edgeCount, averageGap);
							firstSegment.XjCQ(spacing);
							secondSegment.XjCQ(spacing);
							thirdSegment.XjCQ(spacing);
							// Grid segments get a share of the slots that fit between the gaps.
							// Example: side 40, gaps 5 and 5, grid 10 gives floor(30 / 10 + 1) = 4
							// slots; with 1, 2 and 0 edges the shares are ceil(4/3) = 2, ceil(8/3)
							// = 3 and 0.
							if (firstSegment is xqj2) {
								double slots;
								// A gap of exactly half the side is what UjyY returns for a single
								// centred port, and that case gets one slot.
								if (averageGap != sideLength * 0.5) {
									slots = System.Math.Floor((sideLength - startGap - endGap) / this.grid.a() + 1.0);
								} else {
									slots = 1.0;
								}
								((xqj2)firstSegment).a(System.Math.Ceiling((double)firstSegment.djrH() / edgeCount * slots));
								((xqj2)secondSegment).a(System.Math.Ceiling((double)secondSegment.djrH() / edgeCount * slots));
								((xqj2)thirdSegment).a(System.Math.Ceiling((double)thirdSegment.djrH() / edgeCount * slots));
								if (extraGroups != null) {
									// If every edge has a slot, extra segments get one slot per
									// edge; otherwise they get the floored share, so the node's
									// own segments round up while extras round down.
									if (slots >= edgeCount) {
										((xqj2)extraFirst).a(System.Math.Max(0, extraFirst.djrH()));
										((xqj2)extraSecond).a(System.Math.Max(0, extraSecond.djrH()));
										((xqj2)extraThird).a(System.Math.Max(0, extraThird.djrH()));
									} else {
										((xqj2)extraFirst).a(System.Math.Floor((double)extraFirst.djrH() / edgeCount * slots));
										((xqj2)extraSecond).a(System.Math.Floor((double)extraSecond.djrH() / edgeCount * slots));
										((xqj2)extraThird).a(System.Math.Floor((double)extraThird.djrH() / edgeCount * slots));
									}
								}
							}
							// ujCZ of one segment becomes the ejC4 start of the next. With extra
							// groups, the order along the side is extraFirst, extraSecond, first,
							// then second and third, with extraThird holding the end gap.
							if (extraGroups == null) {
								firstSegment.ejC4(startGap);
								thirdSegment.ejC4(endGap);
							} else {
								extraFirst.XjCQ(spacing);
								extraFirst.ejC4(startGap);
								extraSecond.XjCQ(spacing);
								extraSecond.ejC4(extraFirst.ujCZ());
								firstSegment.ejC4(extraSecond.ujCZ());
								extraThird.XjCQ(spacing);
								extraThird.ejC4(endGap);
								thirdSegment.ejC4(extraThird.ujCZ());
							}
							// The side's segments and gap are stored before ports are assigned;
							// SetSide also marks flexible edges for SYO3.
							if (info != null) {
								info.SetSide(side, new OVzP[] { firstSegment, secondSegment, thirdSegment, extraFirst, extraSecond, extraThird }, borderGap);
							}
							this.AssignPorts(graph, firstSegment, node, ldp);
							// secondSegment can only start at firstSegment.ujCZ() once
							// firstSegment has been filled and assigned, so this call has to sit
							// between the two AssignPorts calls.
							secondSegment.ejC4(firstSegment.ujCZ());
							this.AssignPorts(graph, secondSegment, node, ldp);
							this.AssignPorts(graph, thirdSegment, node, ldp);
						}
					}
					// Each grouped edge copies its representative's port, taken from whichever end
					// of the representative touches this node.
					for (fqJR grouped = groupedEdges.thhs(); grouped.vj5N(); grouped.fj57()) {
						zaldaNia.Algorithms.Edge edge = grouped.SjnK;
						zaldaNia.Algorithms.Edge sourcePartner = (zaldaNia.Algorithms.Edge)sourceGroupPartners.Get(edge);
						zaldaNia.Algorithms.Edge targetPartner = (zaldaNia.Algorithms.Edge)targetGroupPartners.Get(edge);
						if (sourcePartner != null) {
							// A different source means the partner meets this node at its target,
							// so the partner's target location (Wjab) is copied; otherwise its
							// source location (Fja2) is.
							if ((object)edge.Source != (object)sourcePartner.Source) {
								graph.sjai(edge, graph.Wjab(sourcePartner));
							} else {
								graph.sjai(edge, graph.Fja2(sourcePartner));
							}
						}
						if (targetPartner != null) {
							if ((object)edge.Target != (object)targetPartner.Target) {
								graph.PjaM(edge, graph.Fja2(targetPartner));
							} else {
								graph.PjaM(edge, graph.Wjab(targetPartner));
							}
						}
					}
				}
			}
			// Rejoins each split edge. Ajbj and xjbP bracket the changes to the edge, and the
			// ports come from the outer ends of the dummy's two halves.
			for (int index = 0; index < dummyNodes.Count; index++) {
				rAp6 dummy = (rAp6)dummyNodes[index];
				zaldaNia.Algorithms.Edge edge = replacedEdges[dummy.mApJ() - originalNodeCount];
				graph.Ajbj(edge);
				EqhX edgeData = ldp.Ajgf(edge);
				// When XApW() is not positive, both halves are read from the CApn/LAp8 chain;
				// otherwise from GApt/LApa.
				if (dummy.XApW() <= 0) {
					zaldaNia.Algorithms.Edge first = dummy.CApn;
					zaldaNia.Algorithms.Edge last = dummy.LAp8;
					EqhX firstData = ldp.Ajgf(first);
					EqhX lastData = ldp.Ajgf(last);
					// The half whose source is not the edge's source is the one reaching the
					// original source end, so that half supplies the source constraint and port.
					// The other half supplies the target's.
					if ((object)first.Source != (object)edge.Source) {
						if ((object)lastData.yjt7() != (object)edgeData.yjt7()) {
							edgeData = itemFactory.jjt3(edge, true, lastData.yjt7());
						}
						// Constraint objects are compared by reference; jjt3 is called only when a
						// different object is set, and its result replaces edgeData.
						if ((object)firstData.yjt7() != (object)edgeData.yjtk()) {
							edgeData = itemFactory.jjt3(edge, false, firstData.yjt7());
						}
						graph.sjai(edge, graph.Fja2(last));
						graph.PjaM(edge, graph.Fja2(first));
					} else {
						if ((object)firstData.yjt7() != (object)edgeData.yjt7()) {
							edgeData = itemFactory.jjt3(edge, true, firstData.yjt7());
						}
						if ((object)lastData.yjt7() != (object)edgeData.yjtk()) {
							edgeData = itemFactory.jjt3(edge, false, lastData.yjt7());
						}
						graph.sjai(edge, graph.Fja2(first));
						graph.PjaM(edge, graph.Fja2(last));
					}
				} else {
					zaldaNia.Algorithms.Edge first = dummy.GApt;
					zaldaNia.Algorithms.Edge last = dummy.LApa;
					EqhX firstData = ldp.Ajgf(first);
					EqhX lastData = ldp.Ajgf(last);
					// In this branch the halves leave the dummy, so their target ends carry the
					// ports (Wjab) and their yjtk() constraints.
					if ((object)first.Target != (object)edge.Source) {
						if ((object)lastData.yjtk() != (object)edgeData.yjt7()) {
							edgeData = itemFactory.jjt3(edge, true, lastData.yjtk());
						}
						if ((object)firstData.yjtk() != (object)edgeData.yjtk()) {
							edgeData = itemFactory.jjt3(edge, false, firstData.yjtk());
						}
						graph.sjai(edge, graph.Wjab(last));
						graph.PjaM(edge, graph.Wjab(first));
					} else {
						if ((object)firstData.yjtk() != (object)edgeData.yjt7()) {
							edgeData = itemFactory.jjt3(edge, true, firstData.yjtk());
						}
						if ((object)lastData.yjtk() != (object)edgeData.yjtk()) {
							edgeData = itemFactory.jjt3(edge, false, lastData.yjtk());
						}
						graph.sjai(edge, graph.Wjab(first));
						graph.PjaM(edge, graph.Wjab(last));
					}
				}
				graph.xjbP(edge);
			}
			// Dummies are removed only after every edge has been rejoined, since the rejoin reads
			// ports from the halves attached to them.
			for (int index = 0; index < dummyNodes.Count; index++) {
				graph.ejbq((rAp6)dummyNodes[index]);
			}
		}

		/// <summary>
		/// Refines ports on node sides that NodeInfo.SetSide marked for distribution: edges are
		/// bundled into PortGroups per side, and the flexible groups are respaced between the fixed
		/// ones.
		/// </summary>
		internal virtual void SYO3(LqyC graph, pVhg ldp, Nq0S groupProvider) {
			if (!this.strongPortsEnabled) {
				return;
			}
			for (gqJh nodes = graph.Vjbm(); nodes.vj5N(); nodes.fj57()) {
				rAp6 node = nodes.qjnJ;
				NodeInfo info = (NodeInfo)this.nodeInfos.Get(node);
				// Nodes without a NodeInfo (not type 0, or not visited by njip) and nodes with no
				// marked side are left untouched.
				if (info == null || !info.HasDistributedSide()) {
					continue;
				}
				oVhv nodeData = ldp.rjgw(node);
				Lqf3[] sideGroups = new Lqf3[4];
				for (int i = 0; i < sideGroups.Length; i++) {
					sideGroups[i] = new Lqf3();
				}
				// Maps a (node, group id) key to its PortGroup, so edges sharing an id at this
				// node move together.
				Bqwq groupMap = new Bqwq();
				Sq0Z extraGroups = null;
				if (groupProvider.a(node)) {
					extraGroups = groupProvider.a(graph, node, ldp);
				}
				// Edges from the extra groups are grouped at both of their ends, unlike the two
				// loops below, which group only the end at this node.
				if (extraGroups != null && extraGroups.zjLA() != null) {
					for (fqJR edges = extraGroups.zjLA().thhs(); edges.vj5N(); edges.fj57()) {
						zaldaNia.Algorithms.Edge edge = edges.SjnK;
						object sourceKey = CreateGroupKey(node, edge, true, ldp);
						PortGroup sourceGroup = sourceKey == null ? null : (PortGroup)groupMap[sourceKey];
						if (sourceGroup == null) {
							sourceGroup = new PortGroup(edge, true, graph, ldp, info.IsFlexible(edge, true));
							this.AddToSide(sourceGroup, sideGroups);
							if (sourceKey != null) {
								groupMap[sourceKey] = sourceGroup;
							}
						} else {
							sourceGroup.Add(edge, true);
						}
						object targetKey = CreateGroupKey(node, edge, false, ldp);
						PortGroup targetGroup = targetKey == null ? null : (PortGroup)groupMap[targetKey];
						if (targetGroup == null) {
							targetGroup = new PortGroup(edge, false, graph, ldp, info.IsFlexible(edge, false));
							this.AddToSide(targetGroup, sideGroups);
							if (targetKey != null) {
								groupMap[targetKey] = targetGroup;
							}
						} else {
							targetGroup.Add(edge, false);
						}
					}
				}
				for (HhGx cell = nodeData.ljgM(); cell != null; cell = cell.ShGg()) {
					zaldaNia.Algorithms.Edge edge = (zaldaNia.Algorithms.Edge)cell.AhGX;
					bool atSource = (object)edge.Source == (object)node;
					object key = CreateGroupKey(node, edge, atSource, ldp);
					PortGroup group = key == null ? null : (PortGroup)groupMap[key];
					if (group == null) {
						group = new PortGroup(edge, atSource, graph, ldp, info.IsFlexible(edge, atSource));
						this.AddToSide(group, sideGroups);
						if (key != null) {
							groupMap[key] = group;
						}
					} else {
						group.Add(edge, atSource);
					}
				}
				for (fqJR edges = node.QApv(); edges.vj5N(); edges.fj57()) {
					zaldaNia.Algorithms.Edge edge = edges.SjnK;
					bool atSource = (object)edge.Source == (object)node;
					object key = CreateGroupKey(node, edge, atSource, ldp);
					PortGroup group = key == null ? null : (PortGroup)groupMap[key];
					if (group == null) {
						EqhX edgeData = ldp.Ajgf(edge);
						bool isFlexible;
						// For the paired edge-data kinds, flexibility is taken from the partner
						// edge, since MarkFlexible records the partner as well.
						if (!a(edgeData)) {
							isFlexible = info.IsFlexible(edge, atSource);
						} else {
							zaldaNia.Algorithms.Edge partner = edgeData.Yjgo();
							isFlexible = info.IsFlexible(partner, (object)partner.Source == (object)node);
						}
						group = new PortGroup(edge, atSource, graph, ldp, isFlexible);
						this.AddToSide(group, sideGroups);
						if (key != null) {
							groupMap[key] = group;
						}
					} else {
						group.Add(edge, atSource);
					}
				}
				// Unmarked sides keep the ports njip gave them.
				for (int side = 0; side < 4; side++) {
					if (!info.distributedSides[side]) {
						continue;
					}
					// Sorting orders the groups along the side, with flexible groups ahead of
					// fixed ones at the same coordinate.
					Eqfc.a(sideGroups[side], new GroupComparer());
					qqjk segment = (qqjk)info.Groups.Ajt4(side);
					bool horizontal = side == 0 || side == 2;
					Bhm5 size = graph.Hja9(node);
					// The same stored gap bounds both ends of the side.
					double startGap = info.GetBorderGap(side);
					double length = horizontal ? size.Width : size.Height;
					double end = length - info.GetBorderGap(side);
					double start = startGap;
					Lqf3 pending = new Lqf3();
					IIterator groups = sideGroups[side].ri();
					// Flexible groups collect until a fixed group closes the run. That fixed group
					// ends one run and starts the next, so for F1 F2 X1 F3 the runs are [F1, F2,
					// X1] from the start gap to X1, then [X1, F3] from X1 to the end.
					while (groups.HasNext()) {
						PortGroup group = (PortGroup)groups.Next();
						if (group.IsFlexible) {
							pending.Add(group);
							continue;
						}
						// Location is relative to the node centre. Example: width 40 and X = -5
						// give 15 from the left edge.
						double position = horizontal ? size.Width * 0.5 + group.Location.X : size.Height * 0.5 + group.Location.Y;
						pending.Add(group);
						this.DistributeGroups(pending, start, position, segment, node, ldp, graph);
						start = position;
						pending.Clear();
						pending.Add(group);
					}
					// Closes the last run at the far border gap.
					this.DistributeGroups(pending, start, end, segment, node, ldp, graph);
				}
			}
		}

		/// <summary>
		/// The group id is read from the source or target end, per atSource; a missing id yields no
		/// key, and such an edge gets a group of its own.
		/// </summary>
		private static HqUs.MqFY CreateGroupKey(rAp6 node, zaldaNia.Algorithms.Edge edge, bool atSource, pVhg ldp) {
			object groupId = atSource ? ldp.Ajgf(edge).vjte() : ldp.Ajgf(edge).Fjt2();
			if (groupId == null) {
				return null;
			}
			return new HqUs.MqFY(node, groupId);
		}

		/// <summary>
		/// Groups with side -1 (no constraint, or vjIS()) are left out of every side list.
		/// </summary>
		private void AddToSide(PortGroup group, Lqf3[] sideGroups) {
			if (group.Side == -1) {
				return;
			}
			sideGroups[group.Side].Add(group);
		}

		/// <summary>
		/// A run is left alone if it has one group or no flexible group, or if its smallest
		/// consecutive gap exceeds 3 and its largest is at most three times the smallest.
		/// </summary>
		private bool IsSpacingAcceptable(Lqf3 groups) {
			if (groups.Count <= 1) {
				return true;
			}
			double minDistance = double.MaxValue;
			double maxDistance = double.MinValue;
			PortGroup previous = null;
			bool hasFlexible = false;
			IIterator iterator = groups.ri();
			while (iterator.HasNext()) {
				PortGroup group = (PortGroup)iterator.Next();
				if (group.IsFlexible) {
					hasFlexible = true;
				}
				if (previous != null) {
					bool horizontal = group.Side == 0 || group.Side == 2;
					double distance = horizontal ? group.Location.X - previous.Location.X : group.Location.Y - previous.Location.Y;
					minDistance = System.Math.Min(minDistance, distance);
					maxDistance = System.Math.Max(maxDistance, distance);
				}
				previous = group;
			}
			if (!hasFlexible) {
				return true;
			}
			// Example: gaps 4 and 10 pass (10 <= 12); gaps 4 and 13 fail; any gap of 3 or less
			// fails.
			if (minDistance > 3.0) {
				return maxDistance <= minDistance * 3.0;
			}
			return false;
		}

		/// <summary>
		/// Builds a fresh segment from the template's settings holding one edge per group, starting
		/// at start, with spacing that fits the run between start and end. IsSpacingAcceptable
		/// returns true for fewer than two groups, so the division by Count - 1 never meets zero.
		/// </summary>
		private void DistributeGroups(Lqf3 groups, double start, double end, qqjk template, rAp6 node, pVhg ldp, LqyC graph) {
			if (this.IsSpacingAcceptable(groups)) {
				return;
			}
			qqjk segment = CopySegment(template);
			// aqjd is set when the template's qqjc is 2 or more, which GetPortPosition treats as
			// the sides measured from the far corner.
			segment.aqjd = template.qqjc >= 2;
			AddGroupEdges(segment, groups);
			segment.ejC4(start);
			double length = end - start;
			double spacing;
			// Grid segments get floor(length / step + 1) slots, and spacing from GetGridSpacing
			// with no gap. Thick segments subtract the summed group thickness or, if it does not
			// fit, switch off with a(false) and divide the raw length.
			if (template is xqj2) {
				llfP layout = ldp.rjgw(node).UjgD();
				double gridSpacing = this.grid.a();
				((xqj2)segment).a(System.Math.Floor(length / gridSpacing + 1.0));
				spacing = this.GetGridSpacing(GetSpacingMode(layout), start, end, gridSpacing, 0.0, groups.Count);
			} else if (template is yq2l) {
				double thickness = GetGroupsThickness(groups, ldp);
				if (thickness > length) {
					((yq2l)segment).a(false);
					spacing = length / (groups.Count - 1);
				} else {
					spacing = (length - thickness) / (groups.Count - 1);
				}
			} else {
				spacing = length / (groups.Count - 1);
			}
			segment.XjCQ(spacing);
			this.ApplyGroupPorts(graph, groups, (OVzP)segment);
		}

		/// <summary>
		/// ajCS is called once per group in sorted order and its value picks the location through
		/// JjrV. Fixed groups ignore the call in Apply, so their ports stay where they were.
		/// </summary>
		private void ApplyGroupPorts(LqyC graph, Lqf3 groups, OVzP segment) {
			IIterator iterator = groups.ri();
			while (iterator.HasNext()) {
				PortGroup group = (PortGroup)iterator.Next();
				double index = segment.ajCS();
				group.Apply(segment.JjrV(index), graph);
			}
		}

		/// <summary>
		/// Maps a constraint to a side number: -1 for none or vjIS(), then 0, 1, 2, 3 for JjIa,
		/// WjIf, XjI8 and TjIZ. Any other constraint throws.
		/// </summary>
		internal static int a(Jlly constraint) {
			if (constraint == null) {
				return -1;
			}
			if (constraint.vjIS()) {
				return -1;
			}
			if (constraint.JjIa()) {
				return 0;
			}
			if (constraint.WjIf()) {
				return 1;
			}
			if (constraint.XjI8()) {
				return 2;
			}
			if (constraint.TjIZ()) {
				return 3;
			}
			throw new System.InvalidOperationException();
		}

		/// <summary>
		/// True for the four rqhM edge-data kinds that carry a partner edge reachable through
		/// Yjgo().
		/// </summary>
		internal static bool a(EqhX edgeData) {
			if (edgeData is rqhM.kqRl || edgeData is rqhM.gqRh || edgeData is rqhM.zqhQ || edgeData is rqhM.lqRq) {
				return true;
			}
			return false;
		}

		/// <summary>
		/// True as soon as any edge at the node has positive thickness.
		/// </summary>
		private static bool HasThickEdges(rAp6 node, pVhg ldp) {
			fqJR edges = node.QApv();
			while (true) {
				if (!edges.vj5N()) {
					return false;
				}
				zaldaNia.Algorithms.Edge edge = edges.SjnK;
				if (ldp.Ajgf(edge).Thickness > 0.0) {
					break;
				}
				edges.fj57();
			}
			return true;
		}

		/// <summary>
		/// Each group counts only its thickest edge. Example: groups {2, 3} and {1} total 3 + 1 =
		/// 4.
		/// </summary>
		private static double GetGroupsThickness(Lqf3 groups, pVhg ldp) {
			double total = 0.0;
			IIterator iterator = groups.ri();
			while (true) {
				if (!iterator.HasNext()) {
					break;
				}
				vlsS.PortGroup group = (vlsS.PortGroup)iterator.Next();
				double maxThickness = 0.0;
				fqJR edges = group.Edges.thhs();
				while (true) {
					if (!edges.vj5N()) {
						break;
					}
					EqhX edgeData = ldp.Ajgf(edges.SjnK);
					maxThickness = System.Math.Max(maxThickness, edgeData.Thickness);
					edges.fj57();
				}
				total += maxThickness;
			}
			return total;
		}

		private static double GetEdgesThickness(Phhn edgeList, pVhg ldp) {
			double total = 0.0;
			fqJR edges = edgeList.thhs();
			while (true) {
				if (!edges.vj5N()) {
					break;
				}
				EqhX edgeData = ldp.Ajgf(edges.SjnK);
				total += edgeData.Thickness;
				edges.fj57();
			}
			return total;
		}

		/// <summary>
		/// Falls back to fhpl.qhp1 when there is no layout or its FYmI is null.
		/// </summary>
		private fhpl GetOffset(llfP layout) {
			if (layout != null && layout.FYmI != null) {
				return layout.SYmZ(this.offsetMode, this.offsetKey);
			}
			return fhpl.qhp1;
		}

		/// <summary>
		/// Mode 0 is the default without layout data; modes 1 and 2 select the grid spacing rules.
		/// </summary>
		private static sbyte GetSpacingMode(llfP layout) {
			if (layout != null) {
				return (sbyte)layout.AYmS();
			}
			return 0;
		}

		/// <summary>
		/// Returns the distance from the side start to the first port. Nodes the grid skips keep
		/// the plain gap.
		/// </summary>
		private double GetStartGap(LqyC graph, rAp6 node, double gap, double length, int side, int count, llfP layout) {
			if ((sbyte)this.grid.a(node, graph) == 0) {
				return gap;
			}
			bool horizontal = side == 0 || side == 2;
			fhpl offset = this.GetOffset(layout);
			double offsetValue = horizontal ? offset.X : offset.Y;
			double halfLength = length * 0.5;
			eAYX bounds = graph.yj2l(node);
			double origin = horizontal ? bounds.X : bounds.Y;
			// The side's centre plus offset goes through grid.a(double), and start is rebuilt from
			// that result by taking the half length and offset off again.
			double start = this.grid.a(origin + halfLength + offsetValue) - halfLength - offsetValue;
			double end = start + length;
			double center = (end + start) * 0.5;
			double spacing = this.grid.a();
			if (GetSpacingMode(layout) == 1) {
				// A side shorter than one grid step gets the offset centre as its port position,
				// or half its length when the gap would pass that centre.
				if (length < spacing) {
					if (start + gap >= center + offsetValue) {
						return halfLength;
					}
					if (end - gap <= center + offsetValue) {
						return halfLength;
					}
					return center + offsetValue - start;
				}
				return this.grid.a(start + gap) - start;
			}
			// If there is less than 0.1 of free length per edge, the plain gap is kept.
			if ((end - gap - (start + gap)) / count < 0.1) {
				return gap;
			}
			// The step is halved until enough grid points fit. Example: start 0, end 40, gap 5,
			// step 10 and 5 edges give points 10..30 (3 of them), so the step becomes 5, giving
			// 5..35 (7 points), and the gap returned is 5.
			double step = spacing;
			double first = Math.Ceiling((start + gap) / step) * step;
			double last = Math.Floor((end - gap) / step) * step;
			while ((last - first) / step + 1.0 < count) {
				step *= 0.5;
				first = Math.Ceiling((start + gap) / step) * step;
				last = Math.Floor((end - gap) / step) * step;
			}
			return first - start;
		}

		/// <summary>
		/// Mirrors GetStartGap from the far end, but in mode 1 it uses grid.b instead of grid.a,
		/// and otherwise it returns end - last.
		/// </summary>
		private double GetEndGap(LqyC graph, rAp6 node, double gap, double length, int side, int count, llfP layout) {
			if ((sbyte)this.grid.a(node, graph) == 0) {
				return gap;
			}
			bool horizontal = side == 0 || side == 2;
			fhpl offset = this.GetOffset(layout);
			double offsetValue = horizontal ? offset.X : offset.Y;
			double halfLength = length * 0.5;
			eAYX bounds = graph.yj2l(node);
			double origin = horizontal ? bounds.X : bounds.Y;
			double start = this.grid.a(origin + halfLength + offsetValue) - halfLength - offsetValue;
			double end = start + length;
			double center = (end + start) * 0.5;
			double spacing = this.grid.a();
			if (GetSpacingMode(layout) == 1) {
				if (length < spacing) {
					if (start + gap >= center + offsetValue) {
						return halfLength;
					}
					if (end - gap <= center + offsetValue) {
						return halfLength;
					}
					return center + offsetValue - start;
				}
				return end - this.grid.b(end - gap);
			}
			if ((end - gap - (start + gap)) / count < 0.1) {
				return gap;
			}
			double step = spacing;
			double first = Math.Ceiling((start + gap) / step) * step;
			double last = Math.Floor((end - gap) / step) * step;
			while ((last - first) / step + 1.0 < count) {
				step *= 0.5;
				first = Math.Ceiling((start + gap) / step) * step;
				last = Math.Floor((end - gap) / step) * step;
			}
			return end - last;
		}

		/// <summary>
		/// The gap g is ratio r times the port spacing s: d = 2g + (e - 1)s gives s = d / (e - 1 +
		/// 2r). Example: d = 100, e = 3, r = 0.5 gives g = 16.67 and s = 33.33. A single edge, or
		/// an infinite ratio, gives d / 2, which centres the port.
		/// </summary>
		protected virtual double UjyY([NotNull] LqyC graph, [NotNull] pVhg ldp, [NotNull] rAp6 node, int c, double d, int e) {
			if (e > 1) {
				double ratio = pYOO(graph, ldp, node, c, d, e);
				if (ratio != double.PositiveInfinity) {
					return ratio * (d / (e - 1 + (2 * ratio)));
				}
			}
			return d * 0.5;
		}

		/// <summary>
		/// Zero edges or one edge need no spacing. Otherwise the default is (d - 2f) / (e - 1): 100
		/// long with gap 16.67 and 3 edges gives 33.33.
		/// </summary>
		protected virtual double ejyu([NotNull] LqyC graph, [NotNull] pVhg ldp, [NotNull] rAp6 node, int c, double d, int e, double f) {
			if (e <= 1) {
				return 0.0;
			}
			if (this.grid.b()) {
				llfP layout = ldp.rjgw(node).UjgD();
				double gridSpacing = this.grid.a();
				sbyte mode = GetSpacingMode(layout);
				// Mode 2 measures from the node's actual bounds (X and Aj2A, or Y and Vj2V); mode
				// 1 measures along 0..d.
				if (mode == 2) {
					bool horizontal = c == 0 || c == 2;
					eAYX bounds = graph.yj2l(node);
					double start = horizontal ? bounds.X : bounds.Y;
					double end = horizontal ? start + bounds.Aj2A : start + bounds.Vj2V;
					return this.GetGridSpacing(mode, start, end, gridSpacing, f, e);
				}
				if (mode == 1) {
					return this.GetGridSpacing(mode, 0.0, d, gridSpacing, f, e);
				}
			}
			return (d - (2 * f)) / (e - 1);
		}

		/// <summary>
		/// Callers pass count of at least 2, so none of the divisions by count - 1 is by zero.
		/// </summary>
		private double GetGridSpacing(sbyte mode, double start, double end, double gridSpacing, double gap, int count) {
			if (mode == 2) {
				if ((end - gap - (start + gap)) / count < 0.1) {
					return (end - gap - (start + gap)) / (count - 1);
				}
				double step = gridSpacing;
				double first = Math.Ceiling((start + gap) / step) * step;
				double last = Math.Floor((end - gap) / step) * step;
				while ((last - first) / step + 1.0 < count) {
					step *= 0.5;
					first = Math.Ceiling((start + gap) / step) * step;
					last = Math.Floor((end - gap) / step) * step;
				}
				// Uses whole multiples of the step. Example: 0..40, gap 5, step 10, 3 edges gives
				// 3 slots and spacing 10 × floor(2 / 2) = 10.
				double slots = (last - first) / step + 1.0;
				return step * Math.Floor((slots - 1) / (count - 1));
			}
			if (mode == 1) {
				// Example: length 100, gap 10, step 10, 3 edges gives 9 slots and spacing max(10,
				// 10 × floor(8 / 2)) = 40.
				double slots = (end - start - 2 * gap) / gridSpacing + 1;
				return Math.Max(gridSpacing, gridSpacing * Math.Floor((slots - 1) / (count - 1)));
			}
			return (end - start - 2 * gap) / (count - 1);
		}

		/// <summary>
		/// The layout's per-side ratio overrides borderGapRatio whenever layout data exists.
		/// </summary>
		protected virtual double pYOO([NotNull] LqyC graph, [NotNull] pVhg ldp, [NotNull] rAp6 node, int c, double d, int e) {
			llfP layout = ldp.rjgw(node).UjgD();
			if (layout == null) {
				return this.borderGapRatio;
			}
			return layout.pYOO(c);
		}

		/// <summary>
		/// Empty segments are skipped. Plain qqjk segments that hold a strong port are filled
		/// around the fixed ports; every other segment gets straight slot assignment.
		/// </summary>
		private void AssignPorts(LqyC graph, OVzP segment, rAp6 node, pVhg ldp) {
			if (segment.djrH() == 0) {
				return;
			}
			if (segment is qqjk) {
				if (this.HasStrongPorts(segment, ldp, node)) {
					this.AssignPortsAroundFixed((qqjk)segment, ldp, node, graph);
				} else {
					this.ApplyPorts(graph, segment, node, ldp);
				}
			} else {
				this.ApplyPorts(graph, segment, node, ldp);
			}
		}

		private void ApplyPorts(LqyC graph, OVzP segment, rAp6 node, pVhg ldp) {
			for (HhGx cell = segment.FjrA().kqOD; cell != null; cell = cell.ShGg()) {
				zaldaNia.Algorithms.Edge edge = (zaldaNia.Algorithms.Edge)cell.AhGX;
				bool atSource = (object)edge.Source == (object)node;
				// ajCS is called before the strong-port check, so every edge, skipped strong ones
				// included, makes the call in list order.
				double index = segment.ajCS();
				if (this.IsStrongPort(edge, ldp, atSource)) {
					continue;
				}
				if (atSource) {
					graph.sjai(edge, segment.JjrV(index));
				} else {
					graph.PjaM(edge, segment.JjrV(index));
				}
			}
		}

		/// <summary>
		/// When gAy7() holds, the edge's target end is checked too, because both of its ends can
		/// fall in the same segment.
		/// </summary>
		private bool HasStrongPorts(OVzP segment, pVhg ldp, rAp6 node) {
			if (this.strongPortsEnabled) {
				for (fqJR edges = segment.FjrA().thhs(); edges.vj5N(); edges.fj57()) {
					zaldaNia.Algorithms.Edge edge = edges.SjnK;
					bool atSource = (object)edge.Source == (object)node;
					if (this.IsStrongPort(edge, ldp, atSource)) {
						return true;
					}
					if (edge.gAy7() && this.IsStrongPort(edge, ldp, false)) {
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Converts an existing port offset, relative to the node centre, into distance along the
		/// segment; aqjd reverses the direction.
		/// </summary>
		private static double GetPortPosition(qqjk segment, zaldaNia.Algorithms.Edge edge, rAp6 node, LqyC graph) {
			fhpl offset = (object)edge.Source == (object)node ? graph.Fja2(edge) : graph.Wjab(edge);
			bool horizontal = segment.qqjc == 0 || segment.qqjc == 2;
			if (horizontal) {
				double width = graph.rjam(node);
				double x;
				if (segment.aqjd) {
					x = width * 0.5 - offset.X;
				} else {
					x = offset.X + width * 0.5;
				}
				// Side 0 and side 1 return the value as computed; sides 2 and 3 count from the
				// opposite end. Example: width 40, offset X = 5, aqjd false gives 25 on side 0 and
				// 15 on side 2.
				if (segment.qqjc == 0) {
					return x;
				}
				return width - x;
			}
			double height = graph.Cjap(node);
			double y;
			if (segment.aqjd) {
				y = height * 0.5 - offset.Y;
			} else {
				y = offset.Y + height * 0.5;
			}
			if (segment.qqjc != 1) {
				return height - y;
			}
			return y;
		}

		/// <summary>
		/// Strong ports inside the segment split it into runs, each bounded by fixed positions.
		/// Strong ports outside the segment are dropped from the runs and keep their locations.
		/// </summary>
		private void AssignPortsAroundFixed(qqjk segment, pVhg ldp, rAp6 node, LqyC graph) {
			Phhn pending = new Phhn();
			double end = segment.cjCw();
			double start = segment.EVzq;
			bool hasFixed = false;
			fqJR edges = segment.FjrA().thhs();
			while (true) {
				if (!edges.vj5N()) {
					break;
				}
				zaldaNia.Algorithms.Edge edge = edges.SjnK;
				bool atSource = (object)edge.Source == (object)node;
				if (!this.IsStrongPort(edge, ldp, atSource)) {
					pending.Add(edge);
				} else {
					double position = GetPortPosition(segment, edge, node, graph);
					if (position >= start && position <= end) {
						hasFixed = true;
						pending.Add(edge);
						this.DistributeEdges(pending, start, position, segment, node, ldp, graph);
						start = position;
						pending.Clear();
						pending.Add(edge);
					}
				}
				edges.fj57();
			}
			// Without a fixed port in range, the whole segment is assigned as usual.
			if (!hasFixed) {
				this.ApplyPorts(graph, (OVzP)segment, node, ldp);
			} else {
				this.DistributeEdges(pending, start, end, segment, node, ldp, graph);
			}
		}

		private bool IsStrongPort(zaldaNia.Algorithms.Edge edge, pVhg ldp, bool atSource) {
			if (this.strongPortsEnabled) {
				if (ldp == null) {
					return false;
				}
				EqhX edgeData = ldp.Ajgf(edge);
				if (edgeData != null) {
					Jlly constraint = atSource ? edgeData.yjt7() : edgeData.yjtk();
					if (constraint != null) {
						return constraint.VjIt();
					}
					return false;
				}
				return false;
			}
			return false;
		}

		/// <summary>
		/// A run of one edge has nothing to spread. Longer runs include their fixed ends so the
		/// spacing counts them, and ApplyPorts then skips those strong edges.
		/// </summary>
		private void DistributeEdges(Phhn edges, double start, double end, qqjk template, rAp6 node, pVhg ldp, LqyC graph) {
			if (edges.Count > 1) {
				qqjk segment = CopySegment(template);
				AddEdges(segment, edges);
				segment.ejC4(start);
				double length = end - start;
				double spacing;
				if (template is xqj2) {
					llfP layout = ldp.rjgw(node).UjgD();
					double gridSpacing = this.grid.a();
					((xqj2)segment).a(System.Math.Floor(length / gridSpacing + 1.0));
					spacing = this.GetGridSpacing(GetSpacingMode(layout), start, end, gridSpacing, 0.0, edges.Count);
				} else if (template is yq2l) {
					double thickness = GetEdgesThickness(edges, ldp);
					if (thickness > length) {
						((yq2l)segment).a(false);
						spacing = length / (edges.Count - 1);
					} else {
						spacing = (length - thickness) / (edges.Count - 1);
					}
				} else {
					spacing = length / (edges.Count - 1);
				}
				segment.XjCQ(spacing);
				this.ApplyPorts(graph, (OVzP)segment, node, ldp);
			}
		}

		/// <summary>
		/// Only the first edge of each group (Vhha) goes in, so each group takes one slot.
		/// </summary>
		private static void AddGroupEdges(qqjk segment, Lqf3 groups) {
			IIterator iterator = groups.ri();
			while (iterator.HasNext()) {
				vlsS.PortGroup group = (vlsS.PortGroup)iterator.Next();
				segment.YjCz(group.Edges.Vhha());
			}
		}

		private static void AddEdges(qqjk segment, Phhn edgeList) {
			fqJR edges = edgeList.thhs();
			while (edges.vj5N()) {
				segment.YjCz(edges.SjnK);
				edges.fj57();
			}
		}

		/// <summary>
		/// Makes an empty segment with the same settings, keeping the grid slot count for xqj2 and
		/// Rq2h for yq2l.
		/// </summary>
		private static qqjk CopySegment(qqjk segment) {
			if (segment is xqj2) {
				xqj2 gridSegment = (xqj2)segment;
				return new xqj2(gridSegment.gqjx, gridSegment.qqjc, gridSegment.a(), gridSegment.aqjd);
			}
			if (segment is yq2l) {
				yq2l thickSegment = (yq2l)segment;
				return new yq2l(thickSegment.gqjx, thickSegment.qqjc, thickSegment.aqjd, thickSegment.Rq2h);
			}
			return new qqjk(segment.gqjx, segment.qqjc, segment.aqjd);
		}

		/// <summary>
		/// For each side value from -1 to 1, finds a block of edges still at position 0 followed by
		/// same-side edges that already have positions. Each block edge moves, in turn, to where it
		/// leaves the fewest pairs out of comparer order.
		/// </summary>
		private void RegroupSideEdges(qqOh edges, IComparer<object> comparer, sbyte[] sides, int[] positions) {
			if (edges.Count <= 1) {
				return;
			}
			HhGx cell = edges.kqOD;
			for (sbyte side = -1; side <= 1; side++) {
				HhGx start = cell;
				while (start != null && sides[((zaldaNia.Algorithms.Edge)start.AhGX).nAyb()] < side) {
					start = start.ShGg();
				}
				if (start == null) {
					return;
				}
				side = sides[((zaldaNia.Algorithms.Edge)start.AhGX).nAyb()];
				// If a side's run begins with a positioned edge, that side is skipped.
				if (positions[((zaldaNia.Algorithms.Edge)start.AhGX).nAyb()] > 0) {
					cell = start;
					continue;
				}
				HhGx first = start;
				int count = 1;
				HhGx end = first.ShGg();
				while (end != null && sides[((zaldaNia.Algorithms.Edge)end.AhGX).nAyb()] == side && positions[((zaldaNia.Algorithms.Edge)end.AhGX).nAyb()] == 0) {
					count++;
					end = end.ShGg();
				}
				if (end == null) {
					return;
				}
				if (sides[((zaldaNia.Algorithms.Edge)end.AhGX).nAyb()] != side) {
					cell = end;
					continue;
				}
				cell = end.ShGg();
				while (cell != null && sides[((zaldaNia.Algorithms.Edge)cell.AhGX).nAyb()] == side && positions[((zaldaNia.Algorithms.Edge)cell.AhGX).nAyb()] > 0) {
					cell = cell.ShGg();
				}
				// The balance falls for each positioned edge that compares smaller and rises for
				// each larger one; the edge goes right after the point where the balance is
				// lowest, the earliest such point on ties.
				while (count > 0) {
					int balance = 0;
					HhGx target = end;
					int best = 0;
					zaldaNia.Algorithms.Edge edge = (zaldaNia.Algorithms.Edge)first.AhGX;
					// Example: against a < e, b > e, c < e the balance runs -1, 0, -1, so e goes
					// between a and b.
					for (HhGx other = end; (object)other != (object)cell; other = other.ShGg()) {
						int comparison = comparer.Compare((zaldaNia.Algorithms.Edge)other.AhGX, edge);
						if (comparison < 0) {
							balance--;
							if (balance < best) {
								best = balance;
								target = other.ShGg();
							}
						} else if (comparison > 0) {
							balance++;
						}
					}
					HhGx moved = first;
					first = first.ShGg();
					if ((object)target != (object)first) {
						edges.WqOM(moved);
						if (target != null) {
							edges.VqOO(moved, target);
						} else {
							edges.MqOP(moved);
						}
					}
					// The next block edge searches only from where this one landed, so block edges
					// keep their relative order.
					end = target;
					count--;
				}
			}
		}

		/// <summary>
		/// Moves the leading edges marked -2 in sides into the ordered remainder by the same
		/// balance rule, then gives each moved edge a side from its new neighbours and writes a
		/// matching constraint through jjt3.
		/// </summary>
		private void ReassignSides(Iqqv itemFactory, qqOh edges, IComparer<object> comparer, sbyte[] sides, int[] positions, bool atSource, pVhg ldp) {
			if (edges.Count <= 1) {
				return;
			}
			HhGx cell = edges.kqOD;
			int count = 0;
			while (cell != null && sides[((zaldaNia.Algorithms.Edge)cell.AhGX).nAyb()] == -2) {
				count++;
				cell = cell.ShGg();
			}
			// Nothing is done when no edge is marked, or when every edge is.
			if (count == 0 || count == edges.Count) {
				return;
			}
			HhGx first = edges.kqOD;
			HhGx start = cell;
			HhGx current = first;
			for (; count > 0; count--) {
				int balance = 0;
				HhGx target = start;
				int best = 0;
				zaldaNia.Algorithms.Edge edge = (zaldaNia.Algorithms.Edge)current.AhGX;
				sbyte previousSide = -1;
				for (HhGx other = start; other != null; other = other.ShGg()) {
					zaldaNia.Algorithms.Edge otherEdge = (zaldaNia.Algorithms.Edge)other.AhGX;
					sbyte otherSide = sides[otherEdge.nAyb()];
					int comparison = comparer.Compare((object)otherEdge, (object)edge);
					if (comparison < 0) {
						balance--;
						if (balance < best) {
							best = balance;
							target = other.ShGg();
						}
					} else if (comparison > 0) {
						balance++;
					} else if (best == balance && previousSide <= 0 && otherSide >= 0) {
						target = other;
					}
					previousSide = otherSide;
				}
				HhGx moved = current;
				current = current.ShGg();
				sbyte newSide = 0;
				if ((object)target != (object)current) {
					edges.WqOM(moved);
					if (target != null) {
						// Neighbours are read after the edge is unlinked. A positive side before
						// the insertion point gives that side, a negative side after it gives that
						// side, and anything else gives 0.
						sbyte before = -1;
						if (target.dhG5() != null) {
							before = sides[((zaldaNia.Algorithms.Edge)target.dhG5().AhGX).nAyb()];
						}
						sbyte after = sides[((zaldaNia.Algorithms.Edge)target.AhGX).nAyb()];
						edges.VqOO(moved, target);
						if (before > 0) {
							newSide = before;
						}
						if (after < 0) {
							newSide = after;
						}
					} else {
						sbyte lastSide = sides[((zaldaNia.Algorithms.Edge)edges.TqOI.AhGX).nAyb()];
						if (lastSide > 0) {
							newSide = lastSide;
						}
						edges.MqOP(moved);
					}
				} else {
					sbyte after = sides[((zaldaNia.Algorithms.Edge)target.AhGX).nAyb()];
					if (after < 0) {
						newSide = after;
					}
				}
				bool anySide = IsStrongAnySide(edge, ldp, atSource);
				// Side 0 becomes BOTTOM at a source end and TOP at a target end; negative sides
				// become LEFT and positive ones RIGHT. The anySide flag comes from
				// IsStrongAnySide.
				Jlly constraint = newSide == 0 ? Jlly.Create(atSource ? Nqzi.BOTTOM : Nqzi.TOP, anySide) : Jlly.Create(newSide < 0 ? Nqzi.LEFT : Nqzi.RIGHT, anySide);
				itemFactory.jjt3(edge, atSource, constraint);
				sides[edge.nAyb()] = newSide;
				// The next edge is searched for from this edge's insertion point onward.
				start = target;
			}
		}

		/// <summary>
		/// True only for a strong (VjIt) constraint that also reports vjIS().
		/// </summary>
		private static bool IsStrongAnySide(zaldaNia.Algorithms.Edge edge, pVhg ldp, bool atSource) {
			if (ldp == null || ldp.Ajgf(edge) == null) {
				return false;
			}
			EqhX edgeData = ldp.Ajgf(edge);
			Jlly constraint = atSource ? edgeData.yjt7() : edgeData.yjtk();
			if (constraint != null && constraint.VjIt()) {
				return constraint.vjIS();
			}
			return false;
		}

		/// <summary>
		/// Only compares groups on the same side and throws otherwise; it orders them by X on sides
		/// 0 and 2 and by Y on sides 1 and 3.
		/// </summary>
		private class GroupComparer : IComparer<object> {
			public virtual int Compare(object first, object second) {
				PortGroup left = (PortGroup)first;
				PortGroup right = (PortGroup)second;
				if (left.Side != right.Side) {
					throw new System.InvalidOperationException();
				}
				int result;
				if (left.Side == 0 || left.Side == 2) {
					result = aA0I.uA6H(left.Location.X, right.Location.X);
				} else {
					result = aA0I.uA6H(left.Location.Y, right.Location.Y);
				}
				if (result != 0) {
					return result;
				}
				// At equal coordinates a flexible group sorts first, so a fixed group at that spot
				// closes the run that includes it.
				if (left.IsFlexible && !right.IsFlexible) {
					return -1;
				}
				if (!left.IsFlexible && right.IsFlexible) {
					return 1;
				}
				return 0;
			}
		}

		/// <summary>
		/// A bundle of edge ends placed as one port. Side and Location come from the first edge
		/// only, and atSourceMap records which end of each edge belongs to the group.
		/// </summary>
		private class PortGroup {
			internal readonly Phhn Edges;
			private readonly XqXT atSourceMap;
			internal readonly bool IsFlexible;
			internal readonly int Side;
			internal fhpl Location;

			internal PortGroup(zaldaNia.Algorithms.Edge edge, bool atSource, LqyC graph, pVhg ldp, bool isFlexible) {
				this.atSourceMap = uhOT.ahOd();
				this.Edges = new Phhn();
				this.Edges.Add(edge);
				this.atSourceMap.SetBool(edge, atSource);
				EqhX edgeData = ldp.Ajgf(edge);
				// Side is -1 for no constraint or vjIS(); AddToSide then drops the group.
				this.Side = vlsS.a(atSource ? edgeData.yjt7() : edgeData.yjtk());
				this.Location = atSource ? graph.Fja2(edge) : graph.Wjab(edge);
				this.IsFlexible = isFlexible;
			}

			internal virtual void Add(zaldaNia.Algorithms.Edge edge, bool atSource) {
				this.Edges.Add(edge);
				this.atSourceMap.SetBool(edge, atSource);
			}

			/// <summary>
			/// Fixed groups ignore the new location. Flexible ones set it on each member's recorded
			/// end.
			/// </summary>
			internal virtual void Apply(fhpl location, LqyC graph) {
				if (!this.IsFlexible) {
					return;
				}
				for (fqJR edges = this.Edges.thhs(); edges.vj5N(); edges.fj57()) {
					zaldaNia.Algorithms.Edge edge = edges.SjnK;
					if (this.atSourceMap.GetBool(edge)) {
						graph.sjai(edge, location);
					} else {
						graph.PjaM(edge, location);
					}
				}
			}
		}

		/// <summary>
		/// Per-node record made in njip for SYO3: the side segments, border gaps, which sides need
		/// redistribution, and which edge ends are flexible.
		/// </summary>
		private class NodeInfo {
			private readonly rAp6 node;
			internal readonly Fq6J Groups;
			private readonly pVhg ldp;
			internal readonly bool[] distributedSides;
			private readonly double[] borderGaps;
			private XqXT flexibleSourceEdges;
			private XqXT flexibleTargetEdges;

			internal NodeInfo(rAp6 node, pVhg ldp, Fq6J groups) {
				this.distributedSides = new bool[4];
				this.borderGaps = new double[4];
				this.node = node;
				this.ldp = ldp;
				this.Groups = groups;
				this.flexibleSourceEdges = uhOT.ahOd();
				this.flexibleTargetEdges = uhOT.ahOd();
			}

			internal virtual bool HasDistributedSide() {
				return this.distributedSides[0] || this.distributedSides[1] || this.distributedSides[2] || this.distributedSides[3];
			}

			internal virtual void SetSide(int side, OVzP[] segments, double borderGap) {
				this.borderGaps[side] = borderGap;
				// Deciding distribution also fills the flexible maps as a side effect, so
				// IsFlexible answers only for edges seen through SetSide.
				this.distributedSides[side] = this.NeedsDistribution(segments);
			}

			/// <summary>
			/// The edge must touch this node at the named end; otherwise this throws.
			/// </summary>
			internal virtual bool IsFlexible(zaldaNia.Algorithms.Edge edge, bool atSource) {
				if (atSource && (object)edge.Source != (object)this.node) {
					throw new System.InvalidOperationException();
				}
				if (!atSource && (object)edge.Target != (object)this.node) {
					throw new System.InvalidOperationException();
				}
				return atSource ? this.flexibleSourceEdges.GetBool(edge) : this.flexibleTargetEdges.GetBool(edge);
			}

			internal virtual double GetBorderGap(int side) {
				return this.borderGaps[side];
			}

			/// <summary>
			/// A side needs distribution only when it has at least one strong end and more than one
			/// non-empty segment among the six passed in.
			/// </summary>
			private bool NeedsDistribution(OVzP[] segments) {
				int usedSegments = 0;
				int strongEnds = 0;
				for (int i = 0; i < segments.Length; i++) {
					OVzP segment = segments[i];
					if (segment != null && segment.djrH() > 0) {
						usedSegments++;
						strongEnds += this.CountStrongEnds(segment, this.ldp, this.node);
					}
				}
				if (strongEnds <= 0) {
					return false;
				}
				return usedSegments > 1;
			}

			private int CountStrongEnds(OVzP segment, pVhg ldp, rAp6 node) {
				int count = 0;
				for (fqJR edges = segment.FjrA().thhs(); edges.vj5N(); edges.fj57()) {
					zaldaNia.Algorithms.Edge edge = edges.SjnK;
					bool atSource = (object)edge.Source == (object)node;
					if (this.IsStrong(edge, ldp, atSource)) {
						count++;
					} else {
						this.MarkFlexible(edge, ldp, atSource);
					}
					// When gAy7() holds, the target end is counted or marked as well.
					if (edge.gAy7()) {
						if (this.IsStrong(edge, ldp, false)) {
							count++;
						} else {
							this.MarkFlexible(edge, ldp, false);
						}
					}
				}
				return count;
			}

			/// <summary>
			/// The partner of a paired edge is marked flexible at whichever end touches this node;
			/// a partner that touches neither end throws.
			/// </summary>
			private void MarkFlexible(zaldaNia.Algorithms.Edge edge, pVhg ldp, bool atSource) {
				if (atSource) {
					this.flexibleSourceEdges.SetBool(edge, true);
				} else {
					this.flexibleTargetEdges.SetBool(edge, true);
				}
				EqhX edgeData = ldp.Ajgf(edge);
				if (vlsS.a(edgeData)) {
					zaldaNia.Algorithms.Edge partner = edgeData.Yjgo();
					if ((object)partner.Source == (object)this.node) {
						this.flexibleSourceEdges.SetBool(partner, true);
						return;
					}
					if ((object)partner.Target != (object)this.node) {
						throw new System.InvalidOperationException();
					}
					this.flexibleTargetEdges.SetBool(partner, true);
				}
			}

			/// <summary>
			/// An end with no constraint counts as not strong.
			/// </summary>
			private bool IsStrong(zaldaNia.Algorithms.Edge edge, pVhg ldp, bool atSource) {
				EqhX edgeData = ldp.Ajgf(edge);
				Jlly constraint = atSource ? edgeData.yjt7() : edgeData.yjtk();
				if (constraint == null) {
					return false;
				}
				return constraint.VjIt();
			}
		}
	}
}
