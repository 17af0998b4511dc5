/*
 * Lays out a local root and its children: the children are lined up one after another along one
 * axis, and every edge from the root is routed through a channel between root and children. The
 * entry point njbw takes the shape from Tjbz, moves each child shape next to the previous one,
 * shifts the root by rootAlignment (or toward a crossing edge), optionally aligns it with a child
 * bend, sizes the channel, and routes each outgoing edge through DjZZ and RouteEdge while merging
 * child shapes into the root shape. childPlacement picks one of two mirrored code paths, values 0
 * and 2 versus 1 and 3. If the root has a parent edge, ejZf then adds outline points around the
 * root. Two static comparers order child edges by the x or y coordinate of their targets.
 */
using System;

namespace qAP9 {
	/// <summary>
	/// Node placer that arranges the children of a local root next to each other
	/// and routes the edges to the children through a common channel.
	/// </summary>
	public class WlYV : PlG4, ClPA, cAUo, System.ICloneable {
		private double verticalDistance;
		private double horizontalDistance;
		private double minimumFirstSegmentLength;
		private double minimumLastSegmentLength;
		private double bendDistanceFactor;
		private double minimumBendDistance;
		/// <summary>
		/// Stored as an sbyte and limited to 0..3 by MjZQ; placements 0 and 2 take the first branch
		/// of njbw, and 1 and 3 take the mirrored else branch.
		/// </summary>
		private sbyte childPlacement;
		/// <summary>
		/// Defaults to 0, which keeps channel spacing off, because calculateBalloonDistance in njbw
		/// needs this value to be greater than zero.
		/// </summary>
		private double minimumChannelSegmentDistance;
		private bool alignWithChildren;
		/// <summary>
		/// Starts at -1, outside [0,1], so ratio-based alignment stays off until BjZK is given a
		/// value in that range.
		/// </summary>
		private double alignmentRatio = -1;
		/// <summary>
		/// Limited to 0..7 by ujyA and switched on in njbw and AlignWithChildren; values 6 and 7
		/// also turn off channel spacing.
		/// </summary>
		private sbyte rootAlignment = 1;
		/// <summary>
		/// Limited to 1..4 by vj7R; only 1 sizes the channel in njbw, and 3 makes RouteEdge return
		/// without touching the edge.
		/// </summary>
		private sbyte routingStyle = 1;

		/// <summary>
		/// Initializes a new instance with default settings.
		/// </summary>
		public WlYV()
			: this(mluv.kiyV, clui.vujg, Elug.PjiI_, 20, 20) {
		}


		/// <summary>
		/// Initializes a new instance with the specified parameters.
		/// </summary>
		/// <param name="c">The placement of the children.</param>
		/// <param name="d">The vertical distance.</param>
		/// <param name="e">The horizontal distance.</param>
		public WlYV(mluv c, double d, double e)
			: this(c, clui.vujg, Elug.PjiI_, d, e) {
		}


		/// <summary>
		/// Initializes a new instance with the specified parameters.
		/// </summary>
		/// <param name="c">The placement of the children.</param>
		/// <param name="d">The alignment of the root.</param>
		/// <param name="e">The vertical distance.</param>
		/// <param name="f">The horizontal distance.</param>
		public WlYV(mluv c, clui d, double e, double f)
			: this(c, d, Elug.PjiI_, e, f) {
		}


		/// <summary>
		/// Initializes a new instance with the specified parameters.
		/// </summary>
		/// <param name="c">The placement of the children.</param>
		/// <param name="d">The alignment of the root.</param>
		/// <param name="e">The routing style of the edges.</param>
		/// <param name="f">The vertical distance.</param>
		/// <param name="g">The horizontal distance.</param>
		public WlYV(mluv c, clui d, Elug e, double f, double g)
			: this(c, d, e, f, g, 20, 20, 0, 0) {
		}


		/// <summary>
		/// Initializes a new instance with the specified parameters.
		/// </summary>
		/// <param name="c">The placement of the children.</param>
		/// <param name="d">The alignment of the root.</param>
		/// <param name="e">The routing style of the edges.</param>
		/// <param name="f">The vertical distance.</param>
		/// <param name="g">The horizontal distance.</param>
		/// <param name="h">The minimum length of the first segment.</param>
		/// <param name="i">The minimum length of the last segment.</param>
		/// <param name="j">The factor applied to the bend distance.</param>
		/// <param name="k">The minimum bend distance.</param>
		public WlYV(mluv c, clui d, Elug e, double f, double g, double h, double i, double j, double k) {
			// The setters are used instead of plain field writes so constructor arguments get the
			// same checks: an out-of-range enum value or a negative distance throws
			// ArgumentException here. The chained constructors pass 20, 20, 0, 0 for the segment
			// lengths and bend settings.
			MjZQ(c);
			ujyA(d);
			vj7R(e);
			Ojww(f);
			ijwS(g);
			OjNS(h);
			IjNQ(i);
			Gjyl(j);
			ijyG(k);
		}



		/// <summary>
		/// Getter of the minimum distance between edge segments in the channel.
		/// </summary>
		/// <seealso cref="zjZI(double)"/>
		[System.Runtime.CompilerServices.SpecialName]
		public virtual double CjZ8() {
			return minimumChannelSegmentDistance;
		}

		/// <summary>
		/// Setter of the property <see cref="CjZ8()"/>.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		public virtual void zjZI(double c) {
			// Zero is allowed and turns channel spacing off. NaN passes this check, because NaN <
			// 0 is false.
			if (c < 0) {
				throw new System.ArgumentException("Minimum channel segment distance must not be negative.");
			}

			minimumChannelSegmentDistance = c;
		}

		/// <summary>
		/// Getter of the option that determines whether the root is aligned with its children
		/// after they have been placed.
		/// </summary>
		/// <seealso cref="Yji3(bool)"/>
		[System.Runtime.CompilerServices.SpecialName]
		public virtual bool fjiu() {
			return alignWithChildren;
		}

		/// <summary>
		/// Setter of the property <see cref="fjiu()"/>.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		public virtual void Yji3(bool c) {
			// Read only in njbw, after the root has been moved by rootAlignment and before the
			// channel is sized, so its shift is added on top of that move.
			alignWithChildren = c;
		}




		private bool IsAlignmentRatioValid() {
			// Both bounds are inclusive, so 0 and 1 count as valid. NaN fails both comparisons and
			// so counts as invalid.
			return alignmentRatio >= 0.0 && alignmentRatio <= 1;
		}

		/// <summary>
		/// Builds the subtree shape for localRoot. A root with children gets its children packed
		/// side by side, the root placed relative to them, the channel sized and the edges routed.
		/// Any root with a parent edge is then handed to ejZf with c. The children's shapes must
		/// already exist, because SjiH reads them for every child.
		/// </summary>
		[NotNull]
		protected override IlmA.nlpX njbw([NotNull] rAp6 localRoot, hl3A c) {
			IlmA.nlpX data;
			eAYX localRootLayout = YlPH.yj2l(localRoot);

			// With no children, the shape from Tjbz is returned unchanged apart from the
			// parent-edge handling at the end.
			if (localRoot.XApW() == 0) {
				data = Tjbz(localRoot);
			} else {
				// Adds 0.5 only when the first-segment length is positive: 20 gives 20.5, and 0
				// stays 0.
				double minimumDistanceBetweenFirstAndFirstChannelLabel = minimumFirstSegmentLength + (minimumFirstSegmentLength > 0.0 ? 0.5 : 0.0);
				// Checks whether ballooning is active
				bool calculateBalloonDistance = minimumChannelSegmentDistance > 0.0 && minimumBendDistance == 0.0 && bendDistanceFactor == 0.0 && routingStyle == 1 && rootAlignment != 7 && rootAlignment != 6;
				// Filled only when spacing is active; the edge loop uses it to stack edges whose
				// bend is not right of or below their child.
				int numberOfEdgesIncidenctAtTopOrLeftChannelHub = 0;
				// Holds the first child shape; each later child is merged into it with Ulpn, so
				// after the loop it carries all children, and it is merged into data at the end of
				// each branch.
				IlmA.nlpX firstLabelPlacedInChannel = null;

				data = Tjbz(localRoot);
				// move child shapes to a suitable position
				double channelLabelX = 0.0;
				double channelLabelW = 0.0;
				// Two mirrored branches. Here the sibling step goes into the first argument of
				// zlpa and the root-to-children step into the second; the else branch swaps them
				// and swaps the roles of the two distances.
				if (IsAboveOrBelow()) {
					// Built from double.MinValue, double.MaxValue and 0.0. Root and child shapes
					// are measured against it with UYvP, and pY68 may move it by the ratio-based
					// distance before the children are measured.
					zh1E bound = new zh1E(double.MinValue, double.MaxValue, 0.0);

					// True only for placement 0. Placement 2 also takes this branch but flips the
					// sign of each shift across the channel.
					bool dummyIsAboveChild = childPlacement == 0;
					zh1E optimalChannelLabelBounds = null;
					double optimalChannelLabelY = 0.0;
					int count = 0;

					// Index of the middle child. With 5 children, (5-1)/2 = 2; with 4 children,
					// 4/2-1 = 1, the lower of the two middle ones, which the loop averages with
					// index 2.
					int halfIndex = localRoot.XApW() % 2 == 1 ? (localRoot.XApW() - 1) / 2 : localRoot.XApW() / 2 - 1;
					bool isEven = localRoot.XApW() % 2 == 0;

					// The root shape is moved to the far side of bound from the children, less
					// verticalDistance; the sign depends on placement 0 or 2.
					if (dummyIsAboveChild) {
						data.zlpa(0, data.Olps(2).UYvP(bound) - verticalDistance);
					} else {
						data.zlpa(0, -bound.UYvP(data.Olps(0)) + verticalDistance);
					}

					// For each child, takes the distance between the ratio point from
					// childNodeBounds.b() and f() and the shape edge (il9q or Fl9G), and keeps the
					// largest. Example: b() 100, f() 40, ratio 0.5, il9q() 90 gives |100+20-90| =
					// 30.
					if (IsAlignmentRatioValid()) {
						double distanceToLabelPlacementBasedOnChildLayout = 0.0;

						// check each child node
						for (gqJh it = localRoot.LApb(); it.vj5N(); it.fj57()) {
							rAp6 child = it.qjnJ;
							IlmA.nlpX childData = SjiH(child);
							IlmA.nlpX.bl97 childNodeBounds = childData.b();
							double dy;

							if (dummyIsAboveChild) {
								dy = System.Math.Abs((childNodeBounds.b() + (alignmentRatio * childNodeBounds.f())) - childData.il9q());
							} else {
								dy = System.Math.Abs(childData.Fl9G() - (childNodeBounds.d() - (alignmentRatio * childNodeBounds.f())));
							}

							distanceToLabelPlacementBasedOnChildLayout = System.Math.Max(distanceToLabelPlacementBasedOnChildLayout, dy);
						}

						// Moving bound by the largest offset keeps the child with the largest
						// offset from crossing it once labelCorrection shifts each child.
						if (dummyIsAboveChild) {
							bound.pY68(distanceToLabelPlacementBasedOnChildLayout);
						} else {
							bound.pY68(-distanceToLabelPlacementBasedOnChildLayout);
						}
					}

					// The root's own coordinate seeds the range, so nominalMinY and nominalMaxY
					// always include it, even if every bend lies on one side.
					double layoutBendY = YlPH.EjKF(localRoot);
					double nominalMinY = layoutBendY, nominalMaxY = layoutBendY;
					// Holds each child's wlpy after its sibling shift, in edge order; the
					// routing-style-1 block reads it back by the same index.
					double[] nodeY = new double[localRoot.XApW()];

					// Edges are walked from GApt through gAyd, and this order sets the sibling
					// order, the median index and the channel stacking order.
					for (zaldaNia.Algorithms.Edge ec = localRoot.GApt; ec != null; ec = ec.gAyd) {
						IlmA.nlpX child = SjiH(ec.Target);

						fhpl nominalBend = YlPH.ajbS(ec);
						if (nominalMinY > nominalBend.Y) {
							nominalMinY = nominalBend.Y;
						}
						if (nominalMaxY < nominalBend.Y) {
							nominalMaxY = nominalBend.Y;
						}
						if (dummyIsAboveChild) {
							double labelCorrection = 0.0;
							if (IsAlignmentRatioValid()) {
								IlmA.nlpX.bl97 childNodeBounds = child.b();
								// Shifts the child so that its ratio point, not its shape edge,
								// lines up with bound.
								labelCorrection = (childNodeBounds.f() * alignmentRatio) + (childNodeBounds.b() - child.il9q());
							}
							child.zlpa(0, -bound.UYvP(child.Olps(0)) - labelCorrection);
						} else {
							double labelCorrection = 0.0;
							if (IsAlignmentRatioValid()) {
								IlmA.nlpX.bl97 childNodeBounds = child.b();
								labelCorrection = (childNodeBounds.f() * alignmentRatio) + (child.Fl9G() - childNodeBounds.d());
							}
							child.zlpa(0, child.Olps(2).UYvP(bound) + labelCorrection);
						}

						// Calls Mlpt with the child's current wlpy and tlp4, passing 0.0 in the
						// last slot; the mirrored branch puts 0.0 in the third slot instead.
						child.Mlpt(child.wlpy(), child.tlp4(), child.wlpy(), 0.0);

						// The first child is left where it is and starts the accumulated bounds.
						// Each later child's Olps(3) copy is enlarged by CYvj, measured against
						// those bounds with UYvP, and shifted by -dist + horizontalDistance to sit
						// after them; then the bounds are extended with KY6z.
						if (optimalChannelLabelBounds == null) {
							optimalChannelLabelBounds = child.Olps(1);
						} else {
							zh1E labelLeftTop = child.Olps(3).YjbH(false, false);
							labelLeftTop.CYvj(verticalDistance, verticalDistance, false);
							double dist = optimalChannelLabelBounds.UYvP(labelLeftTop);
							child.zlpa(-dist + horizontalDistance, 0);
							optimalChannelLabelBounds.KY6z(child.Olps(1));
						}

						// Recorded after the sibling shift, so it is the child's final position
						// along the row.
						nodeY[count] = child.wlpy();

						// put children together
						if (firstLabelPlacedInChannel == null) {
							firstLabelPlacedInChannel = child;
						} else {
							firstLabelPlacedInChannel.Ulpn(child);
						}

						// find medium position
						if (isEven) {
							if (count == halfIndex) {
								optimalChannelLabelY = child.wlpy();
							} else if (count == halfIndex + 1) {
								optimalChannelLabelY += child.wlpy();
								optimalChannelLabelY *= 0.5;
							}
						} else {
							if (count == halfIndex) {
								optimalChannelLabelY = child.wlpy();
							}
						}

						// Called with a null root layout; the base AjZw only calls tjeT on the
						// edge's layout, and overrides get each child and edge in sibling order.
						AjZw(null, child, ec);
						count++;
					}

					IlmA.nlpX.ml92 rootBounds = data.a();

					// bounds of all child node shapes
					double childMinX = double.MaxValue, childMaxX = double.MinValue;
					// Child extremes come from the a() and b() values of each child shape's a();
					// they feed rootAlignment cases 0, 1, 4, 5, 6, 7 and the default.
					for (gqJh it = data.c().LApb(); it.vj5N(); it.fj57()) {
						rAp6 child = it.qjnJ;
						IlmA.nlpX.ml92 childBounds = SjiH(child).a();
						childMinX = System.Math.Min(childMinX, childBounds.a());
						childMaxX = System.Math.Max(childMaxX, childBounds.b());
					}

					double newLayoutBendX = 0.0;
					// When IlmA.a returns an edge, the root follows that edge target's ajKU
					// coordinate and rootAlignment is ignored.
					zaldaNia.Algorithms.Edge crossingEdge = IlmA.a(data.c(), YlPH);
					double dx;
					if (crossingEdge != null) {
						dx = YlPH.ajKU(crossingEdge.Target) - rootBounds.e();
					} else {
						// Cases 1 and 4 match the root's a() or b() to the outermost child; 5 and
						// 0 place the root past the last or before the first child with
						// horizontalDistance between; 3 uses the median; the default uses the
						// midpoint. Example: children spanning 0..200 give 100 - rootBounds.e().
						switch (rootAlignment) {
							case 3:
								dx = optimalChannelLabelY - rootBounds.e();
								break;
							case 1:
								dx = (childMinX - rootBounds.a());
								break;
							case 4:
								dx = (childMaxX - rootBounds.b());
								break;
							case 5:
								dx = (childMaxX - rootBounds.a()) + horizontalDistance;
								break;
							case 0:
								dx = childMinX - rootBounds.b() - horizontalDistance;
								break;
							// Also moves the root along the second axis by newLayoutBendX from
							// GetVerticalBendOffset, then takes the larger of clearing the
							// children and clearing the first child's label bounds.
							case 6:
								if (dummyIsAboveChild) {
									newLayoutBendX = GetVerticalBendOffset(YlPH.EjKF(localRoot), nominalMinY, nominalMaxY) - verticalDistance * 0.5;
								} else {
									newLayoutBendX = GetVerticalBendOffset(YlPH.EjKF(localRoot), nominalMinY, nominalMaxY) + verticalDistance * 0.5;
								}

								zh1E firstChildLabelBounds = firstLabelPlacedInChannel.Olps(1);
								zh1E newLayoutBendLabelBounds = data.Olps(3).YjbH(false, false);
								newLayoutBendLabelBounds.oY6I(newLayoutBendX);
								newLayoutBendLabelBounds.CYvj(verticalDistance, verticalDistance, false);
								dx = System.Math.Max(childMaxX - rootBounds.a(), -firstChildLabelBounds.UYvP(newLayoutBendLabelBounds)) + horizontalDistance;
								break;
							// Mirrors case 6 on the other side: it takes the smaller of the two
							// offsets and subtracts horizontalDistance.
							case 7:
								if (dummyIsAboveChild) {
									newLayoutBendX = GetVerticalBendOffset(YlPH.EjKF(localRoot), nominalMinY, nominalMaxY) - verticalDistance * 0.5;
								} else {
									newLayoutBendX = GetVerticalBendOffset(YlPH.EjKF(localRoot), nominalMinY, nominalMaxY) + verticalDistance * 0.5;
								}

								zh1E lastChildLabelBounds = firstLabelPlacedInChannel.Olps(3);
								zh1E newLayoutBendCenterLabel = data.Olps(1).YjbH(false, false);
								newLayoutBendCenterLabel.oY6I(newLayoutBendX);
								newLayoutBendCenterLabel.CYvj(verticalDistance, verticalDistance, true);
								dx = System.Math.Min(childMinX - rootBounds.b(), newLayoutBendCenterLabel.UYvP(lastChildLabelBounds)) - horizontalDistance;
								break;
							default:
								dx = (childMinX + childMaxX) * 0.5 - rootBounds.e();
								break;
						}
					}
					// Both shifts go in one call; newLayoutBendX is set only in cases 6 and 7 and
					// stays 0 otherwise.
					data.zlpa(dx, newLayoutBendX);
					if (alignWithChildren) {
						AlignWithChildren(data);
					}

					// Only routing style 1 computes a channel; for other styles channelLabelX and
					// channelLabelW stay 0.
					if (routingStyle == 1) {
						count = 0;
						double maxDeltaY = 0;
						for (zaldaNia.Algorithms.Edge ec = data.c().GApt; ec != null; ec = ec.gAyd) {
							// Midpoint of kl9A and Nl9h plus the rhp3 of the edge's Fja2, compared
							// with the child position saved at the same index. The largest
							// absolute gap becomes maxDeltaY.
							double layoutBendDelta = ((data.kl9A() + data.Nl9h()) * 0.5) + YlPH.Fja2(ec).rhp3;

							double dasy = nodeY[count];
							maxDeltaY = System.Math.Max(maxDeltaY, System.Math.Abs(layoutBendDelta - dasy));

							count++;
						}

						double balloonDist = 0.0;
						// Example: maxDeltaY 100, factor 0.1, minimum 5 give max(10, 5) = 10. A
						// zero gap gives 0 even when the minimum is positive.
						if (maxDeltaY > 0.0) {
							balloonDist = System.Math.Max(maxDeltaY * bendDistanceFactor, minimumBendDistance);
						} else {
							balloonDist = 0.0;
						}

						double extraFirstSegmentDist = balloonDist + minimumDistanceBetweenFirstAndFirstChannelLabel + minimumLastSegmentLength;
						// Example: balloonDist 0, first 20.5, last 20 give 40.5; with
						// verticalDistance 20 the result is max(20, 40.5) = 40.5.
						double layoutBendX = System.Math.Max(verticalDistance, extraFirstSegmentDist);

						//check for ballooning
						if (calculateBalloonDistance) {
							int newOutDegreeWithoutCenterLabelEdges = CountBendsRightOfChildren(localRoot);
							numberOfEdgesIncidenctAtTopOrLeftChannelHub = localRoot.XApW() - newOutDegreeWithoutCenterLabelEdges;
							layoutBendX += (1 + System.Math.Max(newOutDegreeWithoutCenterLabelEdges, numberOfEdgesIncidenctAtTopOrLeftChannelHub)) * minimumChannelSegmentDistance;
						}

						// The root is moved across the channel by layoutBendX - verticalDistance,
						// on top of the earlier verticalDistance step. Example with layoutBendX
						// 40.5, first 20.5, last 20, balloonDist 0: maxX = -40.5 + min(20.5, 20.5)
						// = -20, minX = -min(20, 20.25) = -20, so both channel values are -20.
						if (dummyIsAboveChild) {
							data.zlpa(0, -layoutBendX + verticalDistance);
							double maxX = -layoutBendX + System.Math.Min(layoutBendX - minimumLastSegmentLength - balloonDist, System.Math.Max((layoutBendX - balloonDist) * 0.5, minimumDistanceBetweenFirstAndFirstChannelLabel));
							double minX = -System.Math.Min(layoutBendX - minimumDistanceBetweenFirstAndFirstChannelLabel - balloonDist, System.Math.Max((layoutBendX - balloonDist) * 0.5, minimumLastSegmentLength));
							double width = (maxX + minX) * 0.5;
							channelLabelW = width - balloonDist * 0.5;
							channelLabelX = width + balloonDist * 0.5;
						} else {
							// Same as the other side with the signs flipped, so the channel values
							// come out positive.
							data.zlpa(0, layoutBendX - verticalDistance);
							double x = layoutBendX - System.Math.Min(layoutBendX - minimumLastSegmentLength - balloonDist, System.Math.Max((layoutBendX - balloonDist) * 0.5, minimumDistanceBetweenFirstAndFirstChannelLabel));
							double width = (System.Math.Min(layoutBendX - minimumDistanceBetweenFirstAndFirstChannelLabel - balloonDist, System.Math.Max((layoutBendX - balloonDist) * 0.5, minimumLastSegmentLength)) + x) * 0.5;
							channelLabelW = width + balloonDist * 0.5;
							channelLabelX = width - balloonDist * 0.5;
						}
					}
					// Merges all children into the root shape only after the root has stopped
					// moving.
					data.Ulpn(firstLabelPlacedInChannel);
				} else {
					// True only for placement 1. Placement 3 also takes this branch, with the sign
					// of each shift across the channel flipped.
					bool dummyIsLeftOfChild = childPlacement == 1;
					zh1E bound = new zh1E(double.MinValue, double.MaxValue, 0.0);
					zh1E optimalChannelLabelBounds = null;
					double optimalChannelLabelX = 0.0;
					int count = 0;
					int halfIndex = localRoot.XApW() % 2 == 1 ? (localRoot.XApW() - 1) / 2 : localRoot.XApW() / 2 - 1;
					bool isEven = localRoot.XApW() % 2 == 0;

					if (dummyIsLeftOfChild) {
						// The root is moved beyond bound on the side away from the children, by
						// horizontalDistance.
						data.zlpa(-bound.UYvP(data.Olps(3)) + horizontalDistance, 0);
					} else {
						data.zlpa(data.Olps(1).UYvP(bound) - horizontalDistance, 0);
					}

					// Same ratio measurement as the first branch, using childNodeBounds.a(), c(),
					// e() and the shape edges kl9A or Nl9h.
					if (IsAlignmentRatioValid()) {
						double distanceToLabelPlacementBasedOnChildLayout = 0.0;
						for (gqJh it = localRoot.LApb(); it.vj5N(); it.fj57()) {
							rAp6 child = it.qjnJ;
							IlmA.nlpX childData = SjiH(child);
							IlmA.nlpX.bl97 childNodeBounds = childData.b();
							double dx;

							if (dummyIsLeftOfChild) {
								dx = System.Math.Abs(childData.Nl9h() - (childNodeBounds.c() - (alignmentRatio * childNodeBounds.e())));
							} else {
								dx = System.Math.Abs((childNodeBounds.a() + (alignmentRatio * childNodeBounds.e())) - childData.kl9A());
							}

							distanceToLabelPlacementBasedOnChildLayout = System.Math.Max(distanceToLabelPlacementBasedOnChildLayout, dx);
						}

						if (dummyIsLeftOfChild) {
							bound.pY68(-distanceToLabelPlacementBasedOnChildLayout);
						} else {
							bound.pY68(distanceToLabelPlacementBasedOnChildLayout);
						}
					}

					// The root's ajKU coordinate seeds the range, so nominalMinX and nominalMaxX
					// always include it.
					double layoutBendX = YlPH.ajKU(localRoot);
					double nominalMinX = layoutBendX, nominalMaxX = layoutBendX;
					double[] nodeX = new double[localRoot.XApW()];

					for (zaldaNia.Algorithms.Edge ec = localRoot.GApt; ec != null; ec = ec.gAyd) {
						IlmA.nlpX child = SjiH(ec.Target);

						fhpl nominalBend = YlPH.ajbS(ec);
						if (nominalMinX > nominalBend.X) {
							nominalMinX = nominalBend.X;
						}
						if (nominalMaxX < nominalBend.X) {
							nominalMaxX = nominalBend.X;
						}

						if (dummyIsLeftOfChild) {
							double labelCorrection = 0.0;
							if (IsAlignmentRatioValid()) {
								IlmA.nlpX.bl97 childNodeBounds = child.b();
								labelCorrection = childNodeBounds.e() * alignmentRatio + (child.Nl9h() - childNodeBounds.c());
							}
							child.zlpa(child.Olps(1).UYvP(bound) + labelCorrection, 0);
						} else {
							double labelCorrection = 0.0;
							if (IsAlignmentRatioValid()) {
								IlmA.nlpX.bl97 childNodeBounds = child.b();
								labelCorrection = childNodeBounds.e() * alignmentRatio + (childNodeBounds.a() - child.kl9A());
							}
							child.zlpa(-bound.UYvP(child.Olps(3)) - labelCorrection, 0);
						}
						// Calls Mlpt with 0.0 in the third slot, where the first branch puts it in
						// the last slot.
						child.Mlpt(child.wlpy(), child.tlp4(), 0.0, child.tlp4());

						// Children are stacked along the second zlpa argument, each shifted by
						// -dist + verticalDistance after the accumulated Olps(2) bounds.
						if (optimalChannelLabelBounds == null) {
							optimalChannelLabelBounds = child.Olps(2);
						} else {
							zh1E labelLeftTop = child.Olps(0).YjbH(false, false);
							labelLeftTop.CYvj(verticalDistance, verticalDistance, false);
							double dist = optimalChannelLabelBounds.UYvP(labelLeftTop);
							child.zlpa(0, -dist + verticalDistance);
							optimalChannelLabelBounds.KY6z(child.Olps(2));
						}

						// Saved as tlp4 after the sibling shift and read back by index in the
						// routing-style-1 block.
						nodeX[count] = child.tlp4();

						// put children together
						if (firstLabelPlacedInChannel == null) {
							firstLabelPlacedInChannel = child;
						} else {
							firstLabelPlacedInChannel.Ulpn(child);
						}

						// find medium position
						if (isEven) {
							if (count == halfIndex) {
								optimalChannelLabelX = child.tlp4();
							} else if (count == halfIndex + 1) {
								optimalChannelLabelX += child.tlp4();
								optimalChannelLabelX *= 0.5;
							}
						} else {
							if (count == halfIndex) {
								optimalChannelLabelX = child.tlp4();
							}
						}

						AjZw(null, child, ec);
						count++;
					}

					IlmA.nlpX.ml92 rootBounds = data.a();

					// bounds of all child node shapes
					double childMinY = double.MaxValue, childMaxY = double.MinValue;
					for (gqJh it = data.c().LApb(); it.vj5N(); it.fj57()) {
						rAp6 child = it.qjnJ;
						IlmA.nlpX.ml92 childBounds = SjiH(child).a();
						childMinY = System.Math.Min(childMinY, childBounds.c());
						childMaxY = System.Math.Max(childMaxY, childBounds.d());
					}

					double newLayoutBendY = 0.0;
					// As in the first branch, a crossing edge overrides rootAlignment, here
					// through EjKF of its target.
					zaldaNia.Algorithms.Edge crossingEdge = IlmA.a(data.c(), YlPH);
					double dy;
					if (crossingEdge != null) {
						dy = YlPH.EjKF(crossingEdge.Target) - rootBounds.f();
					} else {
						switch (rootAlignment) {
							case 3:
								dy = optimalChannelLabelX - rootBounds.f();
								break;
							case 1:
								dy = (childMinY - rootBounds.c());
								break;
							case 4:
								dy = (childMaxY - rootBounds.d());
								break;
							case 5:
								dy = (childMaxY - rootBounds.c()) + verticalDistance;
								break;
							case 0:
								dy = childMinY - rootBounds.d() - verticalDistance;
								break;
							case 6: {
									// The sign choice is the reverse of the first branch: the half
									// distance is subtracted when the root is not left of the
									// child.
									if (!dummyIsLeftOfChild) {
										newLayoutBendY = GetHorizontalBendOffset(YlPH.ajKU(localRoot), nominalMinX, nominalMaxX) - horizontalDistance * 0.5;
									} else {
										newLayoutBendY = GetHorizontalBendOffset(YlPH.ajKU(localRoot), nominalMinX, nominalMaxX) + horizontalDistance * 0.5;
									}

									zh1E firstChildLabelBounds = firstLabelPlacedInChannel.Olps(2);
									zh1E newLayoutBendLabelBounds = data.Olps(0).YjbH(false, false);
									newLayoutBendLabelBounds.oY6I(newLayoutBendY);
									newLayoutBendLabelBounds.CYvj(horizontalDistance, horizontalDistance, false);

									dy = System.Math.Max(childMaxY - rootBounds.c(), -firstChildLabelBounds.UYvP(newLayoutBendLabelBounds)) + verticalDistance;
								}
								break;
							case 7: {
									if (!dummyIsLeftOfChild) {
										newLayoutBendY = GetHorizontalBendOffset(YlPH.ajKU(localRoot), nominalMinX, nominalMaxX) - horizontalDistance * 0.5;
									} else {
										newLayoutBendY = GetHorizontalBendOffset(YlPH.ajKU(localRoot), nominalMinX, nominalMaxX) + horizontalDistance * 0.5;
									}

									zh1E lastChildLabelBounds = firstLabelPlacedInChannel.Olps(0);
									zh1E newLayoutBendCenterLabel = data.Olps(2).YjbH(false, false);
									newLayoutBendCenterLabel.oY6I(newLayoutBendY);
									newLayoutBendCenterLabel.CYvj(horizontalDistance, horizontalDistance, true);

									dy = System.Math.Min(childMinY - rootBounds.d(), newLayoutBendCenterLabel.UYvP(lastChildLabelBounds)) - verticalDistance;
								}
								break;
							default:
								dy = (childMaxY + childMinY) * 0.5 - rootBounds.f();
								break;
						}
					}

					// The bend offset goes in the first argument and dy in the second, the reverse
					// of the first branch.
					data.zlpa(newLayoutBendY, dy);
					if (alignWithChildren) {
						AlignWithChildren(data);
					}

					if (routingStyle == 1) {
						count = 0;
						double maxDeltaX = 0.0;
						for (zaldaNia.Algorithms.Edge ec = data.c().GApt; ec != null; ec = ec.gAyd) {
							// The gap is taken straight from the LhpO of the edge's ajbS bend,
							// with no midpoint term as in the first branch.
							double dsay = YlPH.ajbS(ec).LhpO;
							double dasx = nodeX[count];
							maxDeltaX = System.Math.Max(maxDeltaX, System.Math.Abs(dsay - dasx));
							count++;
						}

						double balloonDist = 0.0;
						if (maxDeltaX > 0.0) {
							balloonDist = System.Math.Max(maxDeltaX * bendDistanceFactor, minimumBendDistance);
						} else {
							balloonDist = 0.0;
						}
						double extraFirstSegmentDist = balloonDist + minimumDistanceBetweenFirstAndFirstChannelLabel + minimumLastSegmentLength;
						double layoutBendY = System.Math.Max(horizontalDistance, extraFirstSegmentDist);

						//check for ballooning
						if (calculateBalloonDistance) {
							int outDegreeWithoutCenterLabelEdges = CountBendsBelowChildren(localRoot);
							numberOfEdgesIncidenctAtTopOrLeftChannelHub = localRoot.XApW() - outDegreeWithoutCenterLabelEdges;
							// Unlike the first branch, this takes a maximum instead of adding.
							// Example: 3 of 5 below, spacing 4, horizontalDistance 20, layoutBendY
							// 40.5 give max(40.5, 32) = 40.5.
							layoutBendY = System.Math.Max(layoutBendY, horizontalDistance + System.Math.Max(outDegreeWithoutCenterLabelEdges, numberOfEdgesIncidenctAtTopOrLeftChannelHub) * minimumChannelSegmentDistance);
						}

						// The sign test uses the negation here, so the root moves by -layoutBendY
						// + horizontalDistance when the root is not left of the child.
						if (!dummyIsLeftOfChild) {
							data.zlpa(-layoutBendY + horizontalDistance, 0);
							double minY = -layoutBendY + System.Math.Min(layoutBendY - minimumLastSegmentLength - balloonDist, System.Math.Max((layoutBendY - balloonDist) * 0.5, minimumDistanceBetweenFirstAndFirstChannelLabel));
							double maxY = -System.Math.Min(layoutBendY - minimumDistanceBetweenFirstAndFirstChannelLabel - balloonDist, System.Math.Max((layoutBendY - balloonDist) * 0.5, minimumLastSegmentLength));
							double width = (minY + maxY) * 0.5;
							channelLabelW = width - balloonDist * 0.5;
							channelLabelX = width + balloonDist * 0.5;
						} else {
							data.zlpa(layoutBendY - horizontalDistance, 0);
							double minY = layoutBendY - System.Math.Min(layoutBendY - minimumLastSegmentLength - balloonDist, System.Math.Max((layoutBendY - balloonDist) * 0.5, minimumDistanceBetweenFirstAndFirstChannelLabel));
							double maxY = System.Math.Min(layoutBendY - minimumDistanceBetweenFirstAndFirstChannelLabel - balloonDist, System.Math.Max((layoutBendY - balloonDist) * 0.5, minimumLastSegmentLength));
							double width = (minY + maxY) * 0.5;
							channelLabelW = width + balloonDist * 0.5;
							channelLabelX = width - balloonDist * 0.5;
						}
					}

					data.Ulpn(firstLabelPlacedInChannel);
				}

				// childNodeCount counts routed edges whose bend lies right of or below their
				// child; pChildNodeCount counts the others.
				int childNodeCount = 0;
				int pChildNodeCount = 0;
				// For placements 1 and 2 every spacing offset is negated, so the stacked segments
				// grow the other way.
				bool balloonCenter = childPlacement == 2 || childPlacement == 1;
				// place edges:

				for (zaldaNia.Algorithms.Edge outEdge = localRoot.GApt; outEdge != null; outEdge = outEdge.gAyd) {
					IlmA.nlpX outEdgeHolderData = SjiH(outEdge.Target);
					if (calculateBalloonDistance) {
						// The test must match the one behind the counts, CountBendsRightOfChildren
						// or CountBendsBelowChildren, or the two stacks would not match the
						// numbers reserved for them.
						if (IsAboveOrBelow() ? IsBendRightOfChild(outEdge) : IsBendBelowChild(outEdge)) {
							// Edges with the bend on that side get 0, s, 2s and so on, in edge
							// order, where s is minimumChannelSegmentDistance.
							double labelCorrection = childNodeCount * minimumChannelSegmentDistance;
							if (balloonCenter) {
								labelCorrection *= -1;
							}
							DjZZ(localRootLayout, outEdgeHolderData, outEdge, channelLabelX + labelCorrection, channelLabelW + labelCorrection);
							childNodeCount++;
						} else {
							// Incremented before use. With two such edges and spacing s, the first
							// gets (2-1)*s and the second 0, so their order is the reverse of the
							// other stack.
							pChildNodeCount++;
							double labelCorrection = ((numberOfEdgesIncidenctAtTopOrLeftChannelHub - pChildNodeCount) * minimumChannelSegmentDistance);
							if (balloonCenter) {
								labelCorrection *= -1;
							}
							DjZZ(localRootLayout, outEdgeHolderData, outEdge, channelLabelX + labelCorrection, channelLabelW + labelCorrection);
						}
					} else {
						DjZZ(localRootLayout, outEdgeHolderData, outEdge, channelLabelX, channelLabelW);
					}

					// Runs for every edge after it is routed, whether or not spacing applied.
					data.BlpC(YlPH, outEdge);
				}
			}

			// Runs for leaf and inner roots alike; c is passed on to ejZf as an sbyte.
			if (localRoot.CApn != null) {
				RAY7 parentEdgeLayout = YlPH.Pj2h(localRoot.CApn);
				ejZf(YlPH, localRoot, localRootLayout, data, localRoot.CApn, parentEdgeLayout, (sbyte) c);
			}

			return data;
		}


		/// <summary>
		/// Moves the root so that it is aligned with the bend of one of its children,
		/// depending on the root alignment.
		/// </summary>
		private void AlignWithChildren(IlmA.nlpX data) {
			// Returns when XApW of data.c() is below 1. The later branches read the first and last
			// edge targets, which need at least one.
			if (data.c().XApW() < 1) {
				return;
			}

			if (IsAboveOrBelow()) {
				// Shifts by the smallest signed gap between a child and its parent-edge bend; ties
				// keep the earlier child because the test is strict. Example: gaps -30, 10, -10
				// give 10. A zero gap means no move.
				if (rootAlignment == 2) {
					double minDistance = 0.0;
					double minDistanceAbs = double.MaxValue;

					for (gqJh edges = data.c().LApb(); edges.vj5N(); edges.fj57()) {
						rAp6 to = edges.qjnJ;
						IlmA.nlpX toHolderData = SjiH(to);

						double dist = toHolderData.wlpy() - YlPH.ajbS(to.CApn).rhp3;

						if (System.Math.Abs(dist) < minDistanceAbs) {
							minDistance = dist;
							minDistanceAbs = System.Math.Abs(dist);
						}
					}

					if (minDistance != 0.0) {
						data.zlpa(minDistance, 0);
					}
				} else if (rootAlignment == 3) {
					// Odd counts use the middle child; even counts use whichever of the two middle
					// children has the smaller gap. Example: 4 children, index 1 and 2.
					rAp6 root = data.c();
					Cqsf children = new Cqsf(root.LApb());
					if (root.XApW() % 2 == 1) {
						rAp6 centerChild = (rAp6) children[gqw7.a(System.Math.Floor(root.XApW() / 2.0))];
						IlmA.nlpX centerChildData = SjiH(centerChild);
						double bendX = YlPH.ajbS(centerChild.CApn).rhp3;
						data.zlpa(centerChildData.wlpy() - bendX, 0);
					} else {
						int index = gqw7.a(System.Math.Floor(root.XApW() / 2.0)) - 1;
						rAp6 firstCenterChild = (rAp6) children[index];
						rAp6 secondCenterChild = (rAp6) children[index + 1];
						IlmA.nlpX firstCenterChildData = SjiH(firstCenterChild);
						IlmA.nlpX secondCenterChildData = SjiH(secondCenterChild);
						double firstDist = firstCenterChildData.wlpy() - YlPH.ajbS(firstCenterChild.CApn).rhp3;
						double secondDist = secondCenterChildData.wlpy() - YlPH.ajbS(secondCenterChild.CApn).rhp3;
						data.zlpa(System.Math.Abs(firstDist) < System.Math.Abs(secondDist) ? firstDist : secondDist, 0);
					}
				} else if (rootAlignment == 1) {
					rAp6 firstChild = data.c().GApt.Target;
					IlmA.nlpX firstChildData = SjiH(firstChild);
					double bendX = YlPH.ajbS(firstChild.CApn).rhp3;
					data.zlpa(firstChildData.wlpy() - bendX, 0);
				} else if (rootAlignment == 4) {
					rAp6 lastChild = data.c().LApa.Target;
					IlmA.nlpX lastChildData = SjiH(lastChild);
					double bendX = YlPH.ajbS(lastChild.CApn).rhp3;
					data.zlpa(lastChildData.wlpy() - bendX, 0);
				}
			} else {
				// Mirror of the first branch, comparing tlp4 with the bend's LhpO and shifting
				// along the second zlpa argument.
				if (rootAlignment == 2) {
					double result = 0.0;
					double minDistance = double.MaxValue;

					for (gqJh it = data.c().LApb(); it.vj5N(); it.fj57()) {
						rAp6 to = it.qjnJ;
						IlmA.nlpX toHolderData = SjiH(to);

						double dist = toHolderData.tlp4() - YlPH.ajbS(to.CApn).LhpO;

						if (System.Math.Abs(dist) < minDistance) {
							result = dist;
							minDistance = System.Math.Abs(dist);
						}
					}

					if (result != 0.0) {
						data.zlpa(0, result);
					}
				} else if (rootAlignment == 3) {
					rAp6 root = data.c();
					Cqsf children = new Cqsf(root.LApb());
					if (root.XApW() % 2 == 1) {
						rAp6 centerChild = (rAp6) children[gqw7.a(System.Math.Floor(root.XApW() / 2.0))];
						IlmA.nlpX centerChildData = SjiH(centerChild);
						double bendY = YlPH.ajbS(centerChild.CApn).LhpO;
						data.zlpa(0, centerChildData.tlp4() - bendY);
					} else {
						int index = gqw7.a(System.Math.Floor(root.XApW() / 2.0)) - 1;
						rAp6 firstCenterChild = (rAp6) children[index];
						rAp6 secondCenterChild = (rAp6) children[index + 1];
						IlmA.nlpX firstCenterChildData = SjiH(firstCenterChild);
						IlmA.nlpX secondCenterChildData = SjiH(secondCenterChild);
						double firstDist = firstCenterChildData.tlp4() - YlPH.ajbS(firstCenterChild.CApn).LhpO;
						double secondDist = secondCenterChildData.tlp4() - YlPH.ajbS(secondCenterChild.CApn).LhpO;
						data.zlpa(0, System.Math.Abs(firstDist) < System.Math.Abs(secondDist) ? firstDist : secondDist);
					}
				} else if (rootAlignment == 1) {
					rAp6 firstChild = data.c().GApt.Target;
					IlmA.nlpX firstChildData = SjiH(firstChild);
					double bendY = YlPH.ajbS(firstChild.CApn).LhpO;
					data.zlpa(0, firstChildData.tlp4() - bendY);
				} else if (rootAlignment == 4) {
					rAp6 lastChild = data.c().LApa.Target;
					IlmA.nlpX lastChildData = SjiH(lastChild);
					double bendY = YlPH.ajbS(lastChild.CApn).LhpO;
					data.zlpa(0, lastChildData.tlp4() - bendY);
				}
			}
		}


		private bool IsBendBelowChild(zaldaNia.Algorithms.Edge edge) {
			rAp6 child = edge.Target;
			IlmA.nlpX childHolder = SjiH(child);
			// Strict comparison: a bend exactly level with the child counts as not below and goes
			// to the other stack.
			return YlPH.ajbS(edge).Y > childHolder.tlp4();
		}


		private bool IsBendRightOfChild(zaldaNia.Algorithms.Edge edge) {
			rAp6 child = edge.Target;
			IlmA.nlpX childHolder = SjiH(child);
			// Strict comparison of the bend's X with the child's wlpy; equal values count as not
			// right.
			return YlPH.ajbS(edge).X > childHolder.wlpy();
		}


		/// <summary>
		/// Iterates BApE(null) of the node and counts edges passing IsBendRightOfChild; njbw uses
		/// the result to reserve channel space.
		/// </summary>
		private int CountBendsRightOfChildren(rAp6 node) {
			int count = 0;
			for (fqJR eqs = node.BApE(null); eqs.vj5N(); eqs.fj57()) {
				zaldaNia.Algorithms.Edge cur = eqs.SjnK;
				if (!IsBendRightOfChild(cur)) {
					continue;
				}
				count++;
			}

			return count;
		}

		/// <summary>
		/// Counterpart for the else branch, using IsBendBelowChild.
		/// </summary>
		private int CountBendsBelowChildren(rAp6 node) {
			int count = 0;
			for (fqJR eqs = node.BApE(null); eqs.vj5N(); eqs.fj57()) {
				zaldaNia.Algorithms.Edge cur = eqs.SjnK;
				if (!IsBendBelowChild(cur)) {
					continue;
				}
				count++;
			}

			return count;
		}


		private bool IsAboveOrBelow() {
			// Values 0 and 2 take the first branch of njbw and use the x comparer in FjiR.
			return childPlacement == 0 || childPlacement == 2;
		}


		/// <summary>
		/// Returns a negated coordinate. Routing style 1 always uses the root; otherwise placement
		/// 0 uses the maximum bend and 2 the minimum. Example: root 100, bends 80..140, style 2,
		/// placement 0 give -140.
		/// </summary>
		private double GetVerticalBendOffset(double rootCoordinate, double minimum, double maximum) {
			if (routingStyle == 1) {
				return -rootCoordinate;
			}
			if (childPlacement == 0) {
				return -maximum;
			}
			if (childPlacement == 2) {
				return -minimum;
			}

			return -rootCoordinate;
		}


		/// <summary>
		/// Counterpart for placements 1 and 3: style 1 returns -rootCoordinate, placement 1 returns
		/// -minimum, 3 returns -maximum, anything else the root.
		/// </summary>
		private double GetHorizontalBendOffset(double rootCoordinate, double minimum, double maximum) {
			if (routingStyle == 1) {
				return -rootCoordinate;
			}
			if (childPlacement == 1) {
				return -minimum;
			}
			if (childPlacement == 3) {
				return -maximum;
			}

			return -rootCoordinate;
		}






		/// <summary>
		/// Adjusts the subtree shape of the local root with respect to the edge to its parent.
		/// </summary>
		/// <param name="graph">The layout graph.</param>
		/// <param name="localRoot">The current root node.</param>
		/// <param name="rootLayout">The layout of the local root.</param>
		/// <param name="subtreeShape">The shape of the subtree with the local root.</param>
		/// <param name="parentEdge">The edge to the parent node of the local root.</param>
		/// <param name="parentEdgeLayout">The layout of the edge to the parent node.</param>
		/// <param name="c">The placement of the local root relative to its parent.</param>
		protected virtual void ejZf([NotNull] LqyC graph, [NotNull] rAp6 localRoot, [NotNull] eAYX rootLayout, [NotNull] IlmA.nlpX subtreeShape, [NotNull] zaldaNia.Algorithms.Edge parentEdge, [NotNull] RAY7 parentEdgeLayout, sbyte c) {
			// Values -2 and -1 leave the shape untouched, and vlpJ is not called for them.
			if (c == -2 || c == -1) {
				return;
			}

			// When QlhH finds nothing, a default Jlly from Create stands in, so the predicate
			// calls below never see null.
			Jlly contentBounds = Jlly.QlhH(graph, parentEdge);
			if (contentBounds == null) {
				contentBounds = Jlly.Create(default(Nqzi), false);
			}

			// Far corner of the root. Example: X 10 and Aj2A 30 give 40, and with
			// horizontalDistance 20 the point added goes to 40 + 10 = 50.
			double rootNodeMaxX = rootLayout.X + rootLayout.Aj2A;
			double rootNodeMaxY = rootLayout.Y + rootLayout.Vj2V;

			double halfVerticalDist = verticalDistance * 0.5;
			double halfHorizontalDist = horizontalDistance * 0.5;
			double quarterVerticalDist = verticalDistance * 0.25;
			double quarterHorizontalDist = horizontalDistance * 0.25;

			// Outer switch on the child placement, inner switch on c. In each case the
			// contentBounds predicates are tried in order and only the first true one adds points
			// with flpK; unlisted combinations add nothing.
			switch (childPlacement) {
				case 0:
					switch (c) {
						case 0:
							if (contentBounds.WjIf()) {
								subtreeShape.flpK(rootNodeMaxX + halfHorizontalDist, subtreeShape.tlp4());
							} else if (contentBounds.XjI8()) {
								subtreeShape.flpK(subtreeShape.wlpy(), rootNodeMaxY + quarterVerticalDist);
								subtreeShape.flpK(rootLayout.X - halfHorizontalDist, subtreeShape.tlp4());
							} else if (contentBounds.TjIZ()) {
								subtreeShape.flpK(rootLayout.X - halfHorizontalDist, subtreeShape.tlp4());
							}
							break;
						case 1:
							if (contentBounds.JjIa()) {
								subtreeShape.flpK(subtreeShape.wlpy(), rootLayout.Y - halfVerticalDist);
							} else if (contentBounds.XjI8()) {
								subtreeShape.flpK(subtreeShape.wlpy(), rootNodeMaxY + quarterVerticalDist);
							} else if (contentBounds.TjIZ()) {
								subtreeShape.flpK(rootLayout.X - halfHorizontalDist, subtreeShape.tlp4());
								subtreeShape.flpK(subtreeShape.wlpy(), subtreeShape.il9q() - halfVerticalDist);
							}
							break;
						// Cases 2 and 3 share the predicate checks; case 2 then adds two more
						// points at kl9A() minus half the horizontal distance.
						case 2:
						case 3:
							if (contentBounds.WjIf()) {
								subtreeShape.flpK(rootNodeMaxX + halfHorizontalDist, subtreeShape.tlp4());
								subtreeShape.flpK(subtreeShape.wlpy(), subtreeShape.il9q() - halfVerticalDist);
							} else if (contentBounds.JjIa()) {
								subtreeShape.flpK(subtreeShape.wlpy(), rootLayout.Y - halfVerticalDist);
							} else if (contentBounds.XjI8()) {
								subtreeShape.flpK(subtreeShape.wlpy(), rootNodeMaxY + quarterVerticalDist);
							}
							if (c == 2) {
								subtreeShape.flpK(subtreeShape.kl9A() - halfHorizontalDist, subtreeShape.tlp4());
								subtreeShape.flpK(subtreeShape.kl9A() - halfHorizontalDist, subtreeShape.Fl9G());
							}
							break;
					}
					break;
				// Placement 2 mirrors placement 0 along the second coordinate, with quarter
				// distances above the root.
				case 2:
					switch (c) {
						case 2:
							if (contentBounds.WjIf()) {
								subtreeShape.flpK(rootNodeMaxX + halfHorizontalDist, subtreeShape.tlp4());
							} else if (contentBounds.JjIa()) {
								subtreeShape.flpK(subtreeShape.wlpy(), rootLayout.Y - quarterVerticalDist);
								subtreeShape.flpK(rootLayout.X - halfHorizontalDist, subtreeShape.tlp4());
							} else if (contentBounds.TjIZ()) {
								subtreeShape.flpK(rootLayout.X - halfHorizontalDist, subtreeShape.tlp4());
							}
							break;
						case 1:
							if (contentBounds.JjIa()) {
								subtreeShape.flpK(subtreeShape.wlpy(), rootLayout.Y - quarterVerticalDist);
							} else if (contentBounds.XjI8()) {
								subtreeShape.flpK(subtreeShape.wlpy(), subtreeShape.Fl9G() + halfVerticalDist);
							} else if (contentBounds.TjIZ()) {
								subtreeShape.flpK(rootLayout.X - halfHorizontalDist, subtreeShape.tlp4());
								subtreeShape.flpK(subtreeShape.wlpy(), subtreeShape.Fl9G() + halfVerticalDist);
							}
							break;
						// Case 0 adds the two extra points at kl9A() after the shared checks; case
						// 3 does not.
						case 0:
						case 3:
							if (contentBounds.WjIf()) {
								subtreeShape.flpK(rootNodeMaxX + halfHorizontalDist, subtreeShape.tlp4());
								subtreeShape.flpK(subtreeShape.wlpy(), subtreeShape.Fl9G() + halfVerticalDist);
							} else if (contentBounds.JjIa()) {
								subtreeShape.flpK(subtreeShape.wlpy(), rootLayout.Y - quarterVerticalDist);
							} else if (contentBounds.XjI8()) {
								subtreeShape.flpK(subtreeShape.wlpy(), rootNodeMaxY + halfVerticalDist);
							}
							if (c == 0) {
								subtreeShape.flpK(subtreeShape.kl9A() - halfHorizontalDist, subtreeShape.tlp4());
								subtreeShape.flpK(subtreeShape.kl9A() - halfHorizontalDist, subtreeShape.il9q());
							}
							break;
					}
					break;
				// Placement 1 works with Nl9h on the right and quarter distances on the left of
				// the root.
				case 1:
					switch (c) {
						case 2:
							if (contentBounds.WjIf()) {
								subtreeShape.flpK(subtreeShape.Nl9h() + halfHorizontalDist, subtreeShape.tlp4());
							} else if (contentBounds.JjIa()) {
								subtreeShape.flpK(subtreeShape.wlpy(), rootLayout.Y - halfVerticalDist);
								subtreeShape.flpK(subtreeShape.Nl9h() + halfHorizontalDist, subtreeShape.tlp4());
							} else if (contentBounds.TjIZ()) {
								subtreeShape.flpK(rootLayout.X - quarterHorizontalDist, subtreeShape.tlp4());
							}
							break;
						case 1:
							if (contentBounds.JjIa()) {
								subtreeShape.flpK(subtreeShape.wlpy(), rootLayout.Y - halfVerticalDist);
							} else if (contentBounds.XjI8()) {
								subtreeShape.flpK(subtreeShape.wlpy(), rootNodeMaxY + halfVerticalDist);
							} else if (contentBounds.TjIZ()) {
								subtreeShape.flpK(rootLayout.X - quarterHorizontalDist, subtreeShape.tlp4());
								subtreeShape.flpK(subtreeShape.wlpy(), rootLayout.Y - halfVerticalDist);
							}
							break;
						case 0:
						case 3:
							if (contentBounds.WjIf()) {
								subtreeShape.flpK(subtreeShape.Nl9h() + halfHorizontalDist, subtreeShape.tlp4());
							} else if (contentBounds.XjI8()) {
								subtreeShape.flpK(subtreeShape.wlpy(), rootNodeMaxY + halfVerticalDist);
								subtreeShape.flpK(subtreeShape.Nl9h() + halfHorizontalDist, subtreeShape.tlp4());
							} else if (contentBounds.TjIZ()) {
								subtreeShape.flpK(rootLayout.X - quarterHorizontalDist, subtreeShape.tlp4());
							}
							// Only case 3 adds the two closing points at il9q() minus half the
							// vertical distance.
							if (c == 3) {
								subtreeShape.flpK(subtreeShape.wlpy(), subtreeShape.il9q() - halfVerticalDist);
								subtreeShape.flpK(subtreeShape.kl9A(), subtreeShape.il9q() - halfVerticalDist);
							}
							break;
					}
					break;
				// Placement 3 mirrors placement 1, using quarter distances on the root's right.
				case 3:
					switch (c) {
						case 3:
							if (contentBounds.JjIa()) {
								subtreeShape.flpK(subtreeShape.wlpy(), rootLayout.Y - halfVerticalDist);
							} else if (contentBounds.XjI8()) {
								subtreeShape.flpK(subtreeShape.wlpy(), rootNodeMaxY + halfVerticalDist);
							} else if (contentBounds.WjIf()) {
								subtreeShape.flpK(rootNodeMaxX + quarterHorizontalDist, subtreeShape.tlp4());
								subtreeShape.flpK(subtreeShape.wlpy(), rootLayout.Y - halfVerticalDist);
							}
							break;
						case 2:
							if (contentBounds.WjIf()) {
								subtreeShape.flpK(rootNodeMaxX + quarterHorizontalDist, subtreeShape.tlp4());
							} else if (contentBounds.JjIa()) {
								subtreeShape.flpK(subtreeShape.wlpy(), rootLayout.Y - halfVerticalDist);
								subtreeShape.flpK(subtreeShape.kl9A() - halfHorizontalDist, subtreeShape.tlp4());
							} else if (contentBounds.TjIZ()) {
								subtreeShape.flpK(subtreeShape.kl9A() - quarterHorizontalDist, subtreeShape.tlp4());
							}
							break;
						case 0:
						case 1:
							if (contentBounds.WjIf()) {
								subtreeShape.flpK(rootNodeMaxX + quarterHorizontalDist, subtreeShape.tlp4());
							} else if (contentBounds.XjI8()) {
								subtreeShape.flpK(subtreeShape.wlpy(), rootNodeMaxY + halfVerticalDist);
								subtreeShape.flpK(subtreeShape.kl9A() - halfHorizontalDist, subtreeShape.tlp4());
							} else if (contentBounds.TjIZ()) {
								subtreeShape.flpK(rootLayout.X - halfHorizontalDist, subtreeShape.tlp4());
							}
							if (c == 1) {
								subtreeShape.flpK(subtreeShape.wlpy(), subtreeShape.il9q() - halfVerticalDist);
								subtreeShape.flpK(subtreeShape.Nl9h(), subtreeShape.il9q() - halfVerticalDist);
							}
							break;
					}
					break;
			}

			// Called once after all flpK additions on every path past the early return, including
			// when no point was added.
			subtreeShape.vlpJ();
		}




		/// <summary>
		/// Called for each child during placement, before any routing; the base version only calls
		/// tjeT on the edge's layout.
		/// </summary>
		protected virtual void AjZw([CanBeNull] eAYX rootLayout, [NotNull] IlmA.nlpX childShape, [NotNull] zaldaNia.Algorithms.Edge edge) {
			RAY7 edgeLayout = YlPH.Pj2h(edge);
			edgeLayout.tjeT();
		}



		protected virtual void DjZZ([NotNull] eAYX rootLayout, [NotNull] IlmA.nlpX childShape, [NotNull] zaldaNia.Algorithms.Edge edge, double c, double d) {
			// For styles other than 1, MjZy routes first with zero channel values, and then
			// RouteEdge runs again with c and d.
			if (routingStyle != 1) {
				MjZy(rootLayout, childShape, edge);
			}

			RouteEdge(childShape, edge, c, d);
		}



		/// <summary>
		/// Calls RouteEdge with both channel values 0; overrides can route differently for
		/// non-channel styles.
		/// </summary>
		protected virtual void MjZy([NotNull] eAYX rootLayout, [NotNull] IlmA.nlpX childShape, [NotNull] zaldaNia.Algorithms.Edge edge) {
			RouteEdge(childShape, edge, 0, 0);
		}


		private void RouteEdge(IlmA.nlpX childShape, zaldaNia.Algorithms.Edge edge, double channelX, double channelW) {
			// Style 3 leaves the edge layout and the child shape untouched.
			if (routingStyle == 3) {
				return;
			}

			RAY7 edgeData = YlPH.Pj2h(edge);
			edgeData.tjeT();

			switch (routingStyle) {
				// Two points: the bend coordinate paired with channelW, then the child coordinate
				// paired with channelX. The axes are swapped for placements 1 and 3.
				case 1: {
						fhpl connectionBend = YlPH.ajbS(edge);
						if (IsAboveOrBelow()) {
							edgeData.ojeF(connectionBend.rhp3, channelW);
							edgeData.ojeF(childShape.wlpy(), channelX);
						} else {
							edgeData.ojeF(channelW, connectionBend.LhpO);
							edgeData.ojeF(channelX, childShape.tlp4());
						}
					}
					break;
				// One point, pairing the child's coordinate with the bend's other coordinate.
				// Style 4 adds no points.
				case 2: {
						fhpl connectionBend = YlPH.ajbS(edge);
						if (IsAboveOrBelow()) {
							edgeData.ojeF(childShape.wlpy(), connectionBend.LhpO);
						} else {
							edgeData.ojeF(connectionBend.rhp3, childShape.tlp4());
						}
					}
					break;
			}
			// Runs for styles 1, 2 and 4 and hands the edge layout to the child shape with plpr.
			childShape.plpr(edgeData);
		}













		/// <summary>
		/// Getter of the placement of the children.
		/// </summary>
		/// <seealso cref="MjZQ(mluv)"/>
		[System.Runtime.CompilerServices.SpecialName]
		public virtual mluv FjZ4() {
			return (mluv) childPlacement;
		}

		/// <summary>
		/// Setter of the placement of the children.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		public virtual void MjZQ(mluv c) {
			// Only 0..3 are accepted; anything else throws ArgumentException with no message and
			// keeps the old value.
			sbyte value = (sbyte) c;
			if (value >= 0 && value <= 3) {
				childPlacement = value;
				return;
			}
			throw new System.ArgumentException();
		}

		/// <summary>
		/// Getter of the alignment of the root.
		/// </summary>
		/// <seealso cref="ujyA(clui)"/>
		[System.Runtime.CompilerServices.SpecialName]
		public virtual clui ojyH() {
			return (clui) rootAlignment;
		}

		/// <summary>
		/// Setter of the alignment of the root.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		public virtual void ujyA(clui c) {
			sbyte value = (sbyte) c;
			// Accepts 0..7 and throws for any other value, leaving the field as it was.
			if (value >= 0 && value <= 7) {
				rootAlignment = value;
				return;
			}
			throw new System.ArgumentException();
		}



		/// <summary>
		/// Gets or sets the ratio used to align the children; it is only taken into account
		/// if it lies between 0 and 1.
		/// </summary>
		public virtual double BjZK {
			get {
				return alignmentRatio;
			}

			// No check: values outside [0,1], including the default -1, switch ratio alignment off
			// instead of throwing.
			set {
				alignmentRatio = value;
			}
		}



		protected internal override hl3A bjby([NotNull] rAp6 child) {
			// Returns the same placement for every child; the argument is not read.
			return (hl3A) childPlacement;
		}





		/// <summary>
		/// Getter of the routing style of the edges.
		/// </summary>
		/// <seealso cref="vj7R(Elug)"/>
		[System.Runtime.CompilerServices.SpecialName]
		public virtual Elug Wj7h() {
			return (Elug) routingStyle;
		}

		/// <seealso cref="Wj7h()"/>
		[System.Runtime.CompilerServices.SpecialName]
		public virtual void vj7R(Elug c) {
			sbyte value = (sbyte) c;
			// 0 is rejected, so the valid styles are 1 to 4.
			if (value >= 1 && value <= 4) {
				routingStyle = value;
				return;
			}
			throw new System.ArgumentException();
		}

		/// <summary>
		/// Getter of the vertical distance.
		/// </summary>
		/// <seealso cref="Ojww(double)"/>
		[System.Runtime.CompilerServices.SpecialName]
		public virtual double Fjwf() {
			return verticalDistance;
		}

		/// <seealso cref="Fjwf()"/>
		[System.Runtime.CompilerServices.SpecialName]
		public virtual void Ojww(double c) {
			// Zero is accepted; NaN passes, since NaN < 0.0 is false.
			if (c < 0.0) {
				throw new System.ArgumentException("VerticalDistance must not be negative");
			}

			verticalDistance = c;
		}

		/// <summary>
		/// Getter of the minimum length of the first segment.
		/// </summary>
		/// <seealso cref="OjNS(double)"/>
		[System.Runtime.CompilerServices.SpecialName]
		public virtual double ljNy() {
			return minimumFirstSegmentLength;
		}

		/// <seealso cref="ljNy()"/>
		[System.Runtime.CompilerServices.SpecialName]
		public virtual void OjNS(double c) {
			// Zero is accepted and keeps the 0.5 term in njbw off.
			if (c < 0.0) {
				throw new System.ArgumentException("Minimum first segment length must not be negative");
			}

			minimumFirstSegmentLength = c;
		}

		/// <summary>
		/// Getter of the minimum length of the last segment.
		/// </summary>
		/// <seealso cref="IjNQ(double)"/>
		[System.Runtime.CompilerServices.SpecialName]
		public virtual double ajN4() {
			return minimumLastSegmentLength;
		}

		/// <seealso cref="ajN4()"/>
		[System.Runtime.CompilerServices.SpecialName]
		public virtual void IjNQ(double c) {
			// Zero is accepted; this value adds directly to extraFirstSegmentDist in njbw.
			if (c < 0.0) {
				throw new System.ArgumentException("Minimum last segment length must not be negative");
			}

			minimumLastSegmentLength = c;
		}

		/// <summary>
		/// Getter of the property <see cref="Gjyl(double)"/>.
		/// </summary>
		/// <seealso cref="Gjyl(double)"/>
		[System.Runtime.CompilerServices.SpecialName]
		public virtual double Ojyq() {
			return bendDistanceFactor;
		}

		/// <seealso cref="Ojyq()"/>
		[System.Runtime.CompilerServices.SpecialName]
		public virtual void Gjyl(double c) {
			// No check: negative or NaN factors are stored as given, and any non-zero value turns
			// channel spacing off.
			bendDistanceFactor = c;
		}

		/// <summary>
		/// Getter of the property <see cref="ijyG(double)"/>.
		/// </summary>
		/// <seealso cref="ijyG(double)"/>
		[System.Runtime.CompilerServices.SpecialName]
		public virtual double pjyR() {
			return minimumBendDistance;
		}

		/// <seealso cref="pjyR()"/>
		[System.Runtime.CompilerServices.SpecialName]
		public virtual void ijyG(double c) {
			// No check; any non-zero value turns channel spacing off and sets the floor of
			// balloonDist.
			minimumBendDistance = c;
		}

		/// <summary>
		/// Getter of the horizontal distance.
		/// </summary>
		/// <seealso cref="ijwS(double)"/>
		[System.Runtime.CompilerServices.SpecialName]
		public virtual double Ljwy() {
			return horizontalDistance;
		}

		/// <seealso cref="Ljwy()"/>
		[System.Runtime.CompilerServices.SpecialName]
		public virtual void ijwS(double c) {
			// Zero is accepted; NaN passes, since NaN < 0.0 is false.
			if (c < 0.0) {
				throw new System.ArgumentException("HorizontalDistance must not be negative");
			}

			horizontalDistance = c;
		}


		/// <summary>
		/// Gets a comparer that sorts child edges by the position of their target nodes.
		/// </summary>
		/// <returns>a comparer that sorts edges by the coordinate of their target nodes.</returns>
		[NotNull]
		public virtual System.Collections.Generic.IComparer<object> FjiR() {
			// Chosen from childPlacement at call time, so callers that keep a comparer across a
			// placement change hold the old axis.
			if (IsAboveOrBelow()) {
				return XComparer;
			} else {
				return YComparer;
			}
		}

		/// <summary>
		/// Gets a comparer that sorts the incoming child edges.
		/// </summary>
		/// <returns>the same comparer as <see cref="FjiR()"/>.</returns>
		[NotNull]
		public virtual System.Collections.Generic.IComparer<object> ijiO() {
			// Returns the same shared instance as FjiR.
			return FjiR();
		}








		/// <summary>
		/// Static and shared by every WlYV instance, so a SetSign call on one changes ordering for
		/// all of them.
		/// </summary>
		private static readonly System.Collections.Generic.IComparer<object> YComparer = new WlYV.ChildEdgeComparer(true);
		private static readonly System.Collections.Generic.IComparer<object> XComparer = new WlYV.ChildEdgeComparer(false);


		/// <summary>
		/// Orders two edges by the ajKU or EjKF coordinate of their targets, read from the first
		/// edge's graph, and multiplies the result by sign.
		/// </summary>
		internal sealed class ChildEdgeComparer : System.Collections.Generic.IComparer<object> {
			private readonly bool compareY;

			/// <summary>
			/// Returns the sign of this comparer.
			/// </summary>
			/// <returns>the factor applied to each comparison result</returns>
			[System.Runtime.CompilerServices.SpecialName]
			public int GetSign() {
				return sign;
			}

			/// <summary>
			/// Sets the sign of this comparer.
			/// </summary>
			/// <param name="value">the factor applied to each comparison result.</param>
			[System.Runtime.CompilerServices.SpecialName]
			public void SetSign(int value) {
				sign = value;
			}

			/// <summary>
			/// Defaults to 1; -1 reverses the order.
			/// </summary>
			private int sign = 1;

			internal ChildEdgeComparer(bool c) {
				compareY = c;
			}

			public int Compare(object c, object d) {
				// The explicit casts throw InvalidCastException for arguments that are not Edge
				// objects.
				zaldaNia.Algorithms.Edge edge1 = (zaldaNia.Algorithms.Edge) c;
				zaldaNia.Algorithms.Edge edge2 = (zaldaNia.Algorithms.Edge) d;

				// Only edge1's graph is used, so both targets must belong to it for the
				// coordinates to be read from the same layout.
				LqyC graph = (LqyC) edge1.Graph;

				int result;
				if (!compareY) {
					// compare horizontal coordinates
					result = aA0I.uA6H(graph.ajKU(edge1.Target), graph.ajKU(edge2.Target));
				} else {
					// compare vertical coordinates
					result = aA0I.uA6H(graph.EjKF(edge1.Target), graph.EjKF(edge2.Target));
				}

				return sign * result;
			}
		}
	}
}
