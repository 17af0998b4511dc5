using System;
using Math = System.Math;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Geometry;

namespace zaldaNia.jalsaTro.Layout {
	// Provides a labeling strategy to be applied by the layouting algorithms.
	public class EdgeLabelModel : IEdgeLabelModel {
        private const double Epsilon = 1e-06;
        private sbyte mode;
        private double minimumDistance = 1;
        private double maximumDistance = 1;

        private double density = 1;
        private double nodeBorderDistance = 9.125;

		// Initializes a new instance of this class.
		public EdgeLabelModel(PlacementSide mode) {
			this.mode = ((sbyte)mode);
		}

		// Gets the model mode currently in use.
		public virtual PlacementSide Mode {
			get { return (PlacementSide)mode; }
        }

		// Sets the minimum and maximum distance of labels from their edge.
		public virtual void SetDistances(double minDistance, double maxDistance) {
			this.minimumDistance = minDistance;
			this.maximumDistance = maxDistance;
		}

		// Gets or sets the maximum distance of a label from its edge.
		public virtual double MaximumDistance {
            get { return this.maximumDistance; }
            set { this.maximumDistance = value; }
        }

		// Gets or sets the minimum distance of a label from its edge.
		public virtual double MinimumDistance {
            get { return this.minimumDistance; }
            set { this.minimumDistance = value; }
        }

		// Gets or sets the labeling density that denotes the amount of sample points for label placement.
		public virtual double Density {
            get { return this.density; }
            set { this.density = value; }
        }

		// Gets or sets the node border distance used when computing the edge path.
		public virtual double NodeBorderDistance {
            get { return this.nodeBorderDistance; }
            set { this.nodeBorderDistance = value; }
        }

		// Returns predefined label model parameters for the given layout model mode.
		public virtual object DefaultParameter {
			get
			{
			    return (mode == 1) ? DefaultModelSliding : DefaultModelCrop;
			}
		}

		// Gets the newly calculated label bounds for the given parameter.
		public virtual OrientedRectangle CalculateLabelBox(Dimension2D labelSize, IEdgeLayout edgeLayout,
            INodeLayout sourceNode, INodeLayout targetNode, object para) {
			if (para == null) para = (DefaultParameter);
			EdgeLabelParameter datec = ((EdgeLabelParameter) para);
			int segmentnumber = datec.SegmentNumber;
			sbyte labelposition = datec.LabelPosition;
			double ratio = datec.Ratio;
			Vector2D offsetVector = datec.OffsetVector;
			PointPath e = LayoutTool.
                GetEdgePath(edgeLayout, sourceNode, targetNode, this.nodeBorderDistance);
			int segind;
			// A negative segment number counts back from the end. With a path of 6 points (5
			// segments), -2 maps to 6 - 1 - 2 = 3, the fourth segment.
			if (segmentnumber < 0)
				segind = e.Length() - 1 + segmentnumber;
			else
				segind = segmentnumber;
			LineSegment s = e.GetLineSegment(segind);
			OrientedRectangle c = new OrientedRectangle(new Point2D(0, 0),
                labelSize);
			Dimension2D g = c.BoundingBox;
			// When there is no such segment, the label's upper-left corner is put at the source
			// node's X/Y.
			if (s == null) {
				c.SetCenter(sourceNode.X + g.WidthValue * 0.5, sourceNode.Y + g.HeightValue * 0.5);
				return c;
			}
			Point2D cen = s.FirstEndPoint;
			Point2D endPoint = s.SecondEndPoint;

			// A zero-length segment would give no direction for the ratio math. A tiny endpoint is
			// made that points from the target center toward the source center.
			if (s.Length() == 0) {
				// A segment of zero length gets a tiny one in the direction from target to source.
				double dx = sourceNode.X + sourceNode.Width * 0.5 + edgeLayout.SourcePoint.X -
					(targetNode.X + targetNode.Width * 0.5 + edgeLayout.TargetPoint.X);
				double dy = sourceNode.Y + sourceNode.Height * 0.5 + edgeLayout.SourcePoint.Y -
					(targetNode.Y + targetNode.Height * 0.5 + edgeLayout.TargetPoint.Y);
				// If both ends coincide as well, the tiny step goes along +x.
				if (dx == 0 && dy == 0) {
					endPoint = new Point2D(cen.X + Epsilon, cen.Y);
				} else {
					double length = Math.Sqrt(dx * dx + dy * dy);
					endPoint = new Point2D(cen.X + Epsilon * dx / length,
						cen.Y + Epsilon * dy / length);
				}
			}
			Point2D pos = FloatingLabelPositionRatio(ratio, cen, endPoint, g, labelposition);
			// Resulting position is offset by the specified vector.
			Point2D res = Vector2D.Add(pos, offsetVector);
			// Result is translated to the absolut coordinate system.
			res = Point2D.Add(res, cen);
			// The position is the upper-left corner, so half the box size is added to get the
			// center.
			c.SetCenter(res.X + g.WidthValue * 0.5, res.Y + g.HeightValue * 0.5);
			return c;
		}

		// Performs sample set generation based on the current model mode.
		public virtual DoublyLinkedList CreatePlacements(ILabelLayout label, IEdgeLayout edgeLayout,
            INodeLayout sourceNode, INodeLayout targetNode) {
			// Only modes 0 and 1 are accepted; any other mode throws here.
			sbyte[] position_trans = GetLabelPositions(mode);
			OrientedRectangle l = CandidateSelector.CopyBox(label.OrientedBox);
			double w = l.Width;
			double h = l.Height;
            Dimension2D labelSize = new Dimension2D(w, h);
			DoublyLinkedList l1;
			l1 = new DoublyLinkedList();
			PointPath e;
			e= LayoutTool.GetEdgePath(edgeLayout, sourceNode, targetNode, this.nodeBorderDistance);
            IPointCursor yy = e.Points();

			if (yy.Ok) {
				// The path has Length() points and Length() - 1 segments, and these arrays are
				// indexed per segment.
				double[] segmentLength = new double[e.Length() - 1];
				double[] segmentStart = new double[e.Length() - 1];
				double fullPathLength;
				fullPathLength = FillPathInformation(e, segmentLength, segmentStart);
                Point2D current;
                current = yy.Point;
				yy.Next();
				for (int yPointIndex = 0; yy.Ok; yPointIndex++) {
                    Point2D last = current;
                    current = yy.Point;
					double diffx = current.X - last.X;
					double diffy = current.Y - last.Y;
					double[] sampleAtRelPos; // ratios along the segment at which candidates are created
                    sampleAtRelPos = getSampleArray(diffx, diffy, w, h);
					for (int i = 0; i < position_trans.Length; i++) {
						bool firstOnPath = false;
						// Only labels centered on the edge are flagged as lying on the path.
						if (position_trans[i] == ((sbyte)EdgeAnchor.Center)) {
							firstOnPath = true;
						}
						Vector2D offsetStep = GetLabelOffset(diffx, diffy, w, h, ((EdgeAnchor)position_trans[i]));
						Vector2D mVec = Vector2D.Normalized(offsetStep);
						mVec.Scale(this.minimumDistance);
						int maxSteps = 5;
						int step = 0;
						// Each pass moves the candidates one offset step further out. Mode 0 makes
						// a single pass. Otherwise passes continue while the next distance stays
						// below maximumDistance, up to 5. With the default min = max = 1, only one
						// pass runs.
						do {
							step++;
							for (int y = 0; y < sampleAtRelPos.Length; y++) {
								double sample = sampleAtRelPos[y];
                                Point2D samplepos = FloatingLabelPositionRatio(sample, last, current, labelSize, position_trans[i]);
                                Point2D labeloff = Vector2D.Add(samplepos,
                                    mVec);
								labeloff = Point2D.Add(labeloff, last);
								// segmentLength is already relative to the full length, but
								// segmentStart is absolute, so only the start is divided. Example:
								// with segments of 30 and 70, ratio 0.5 on the second segment
								// gives 30/100 + 0.5 * 0.7 = 0.65.
								double dist = segmentStart[yPointIndex] / fullPathLength + sample
									* segmentLength[yPointIndex];

								int segmentNumber;
								// Segments in the second half of the path are stored counted from
								// the end, matching the negative-number mapping in
								// CalculateLabelBox. With 6 points, index 3 becomes 3 + 1 - 6 =
								// -2.
								if (yPointIndex > ((e.Length() - 2) / 2)) {
									segmentNumber = yPointIndex + 1 - e.Length();
								} else {
									segmentNumber = yPointIndex;
								}
								EdgeLabelParameter labelModeRes = new EdgeLabelParameter(segmentNumber, sample, mVec,
									position_trans[i], dist);
                                OrientedRectangle bounds = new OrientedRectangle(l);
								bounds.SetCenter(labeloff.X + w * 0.5, labeloff.Y + h * 0.5);
								// The parameter copies mVec in its constructor, so the later
								// mVec.Add does not change candidates already stored.
								PlacedLabelWithOwner labelmodedata = new PlacedLabelWithOwner(bounds, labelModeRes, label, firstOnPath);
								l1.Add(labelmodedata);
							}
							mVec.Add(offsetStep);
						} while (Vector2D.Add(mVec, offsetStep).Length() < this.maximumDistance
							&& mode != 0 && step < maxSteps);
					}
					yy.Next();
				}
				return l1;
			} else {
				// no path points: place the label at the source node
				l.SetCenter(sourceNode.X + w * 0.5, sourceNode.Y + h * 0.5);
				PlacedLabelWithOwner labelmodedata = new PlacedLabelWithOwner(l,
					DefaultParameter, label, false);
				l1.Add(labelmodedata);

				return l1;
			}
		}

		// Finds an appropriate label model parameter for the current model mode
		// based on the current position of a specific label.
		public virtual object GetParameter(OrientedRectangle labelBounds, IEdgeLayout
            edgeLayout, INodeLayout sourceNode, INodeLayout targetNode) {
			if (LayoutTool.HasInvalidBounds(labelBounds)) {
				throw new ArgumentException("Invalid label bounds: " + labelBounds);
			}
			PlacementLabel dataprvdr;

			dataprvdr = new PlacementLabel();
			dataprvdr.OrientedBox = labelBounds;

			DoublyLinkedList edgelabeldata;

			edgelabeldata = CreatePlacements(dataprvdr, edgeLayout, sourceNode, targetNode);
            // If no candidate exists or none is closest, the mode's default parameter is returned.
            if (!edgelabeldata.Empty) { 
				PlacedLabel labelPos;
				labelPos = CandidateSelector.FindClosest(edgelabeldata, labelBounds.Center);
				if (labelPos != null) {
					return labelPos.UserData;
				}
			}
			return DefaultParameter;
		}

		// Calculates the offset vector for a label's center in local coordinates.
		public virtual Vector2D GetLabelOffset(double dx, double dy, double width, double height, EdgeAnchor labelPosition) {
			if (labelPosition == EdgeAnchor.Center) return new Vector2D(0, 0);
			double dxAbs = Math.Abs(dx);
			double dyAbs = Math.Abs(dy);
			// A vertical edge (dx = 0) gives an infinite gradient. Only 0/0 gives NaN, which is
			// replaced by 1.
			double grad = (dy) / (dx);
            if (Double.IsNaN(grad)) { grad = 1; }
            // avoid dividing by 0
			width = Math.Max(0.01, width);
			height = Math.Max(0.01, height);
			double hDivW = height / width;
			double wNorm = width * 0.5;
			double hNorm = height * 0.5;
			// The edge is compared against the label's height/width ratio. Flatter edges push the
			// label up or down, steeper ones push it sideways.
			if(dyAbs < dxAbs * hDivW) {
                // label stays on top/bottom of associated edge
				double offsety = hNorm + Math.Abs(wNorm * grad);
				if(IsAbove((sbyte)labelPosition, dx, dy)) {
					return new Vector2D(0, -offsety);
				} else {
					return new Vector2D(0, offsety);
				}
			} else {
                // label stays left/right of associated edge
				double offsetx = wNorm + Math.Abs(hNorm / grad);
				if (IsLeft((sbyte)labelPosition, dx, dy)) {
					return new Vector2D(-offsetx, 0);
				} else {
					return new Vector2D(offsetx, 0);
				}
			}
		}
		
		private static sbyte[] GetLabelPositions(sbyte A_0) {
			switch (A_0) {
                
                // labels centered on the edge
                case 0: {
                        return new sbyte[] { (sbyte)EdgeAnchor.Center };
                    }
				
				// labels on both sides of the edge
				case 1: {
                        return new sbyte[] { (sbyte)EdgeAnchor.LeftOfEdge, (sbyte)EdgeAnchor.RightOfEdge };
					}
				default:
				    throw new ArgumentException("Unknown model mode " + A_0);
			} 
		}
		
		private double[] getSampleArray(double A_0, double A_1, double A_2, double A_3) {
			A_0 = Math.Abs(A_0);
			A_1 = Math.Abs(A_1);
			A_2 = Math.Max(0.01, A_2);
			int resolution;
			// The sample count depends on how many label widths (or heights, for steep edges) fit
			// along the segment, with at least 2. Example: dx = 100, dy = 10, w = 20, h = 10 gives
			// 10 < 50, floor(100 / 20) = 5, and samples 0, 0.25, 0.5, 0.75, 1.
			if (A_1 < A_0 * A_3 / A_2) {
				// x
				resolution = Math.Max(2, MathUtils.ToInt((Math.Floor(A_0 / A_2))));
			} else {
				// y
				resolution = Math.Max(2, MathUtils.ToInt((Math.Floor(A_1 / A_3))));
			}
			// Density scales the number of gaps between samples. With 5 samples, density 2 gives 5
			// + 4 = 9.
			resolution = MathUtils.ToInt(resolution + (this.density - 1) * (resolution - 1));
			// The count is clamped to 3..20. It is then made odd so that 0.5, the midpoint, is
			// always a sample; a count of 20 thus becomes 21.
			resolution = Math.Min(resolution, 20);
			resolution = Math.Max(3, resolution);

			if (resolution %2 == 0) {
				resolution++;
			}
			double steps = 1/ (double)(resolution - 1);
			double[] sample = new double[resolution];
			// sample[0] keeps its default 0, so the first sample is always the segment start.
			for (int y = resolution -2 ; y > 0; y--) {
				sample[y] = steps * y;
			}
			sample[resolution - 1] = 1;
			return sample;
		}
        
		// Calculates the upper left corner of a label placed at the given ratio
		// along the segment from start to endpoint, relative to start.
		private Point2D FloatingLabelPositionRatio(double ratio, Point2D start, Point2D endpoint, Dimension2D
			requiredBounds, sbyte A_4) {
			double dxL = endpoint.X - start.X;
			double dyL = endpoint.Y - start.Y;

			// The floor keeps the slope test usable for vertical segments.
			double dxLabs = Math.Max(0.0000001, Math.Abs(dxL));

			double dyLabs = Math.Abs(dyL);

			double grad = dyL / dxL;
            if (Double.IsNaN(grad)) { grad = 1; }
            // avoid dividing by 0
			double labWIncr = Math.Max(0.01, requiredBounds.Width);
			double labHIncr = Math.Max(0.01, requiredBounds.Height);
			double hEdWUnit = labHIncr / labWIncr;
			double gap = 1;
			double startX;
			double startY;
			double endX;
			double endY;

            double wNorm = labWIncr * 0.5;
            double hNorm = labHIncr * 0.5;
            if (dyLabs < dxLabs * hEdWUnit) {
				if (dxL > 0) {
					// The usable span starts gap plus half the label size away from each segment
					// end, so labels keep clear of the end nodes.
					startX = gap + wNorm;
				} else {
					startX = -(gap + wNorm);
				}
				endX = dxL - startX;
				startY = grad * startX;
				endY = dyL - startY;
				if (A_4 != (sbyte)EdgeAnchor.Center) {
					double yofs = hNorm + Math.Abs(wNorm * grad);
					if (IsAbove(A_4, dxL, dyL)) {
						startY -= yofs;
						endY -= yofs;
					} else {
						startY += yofs;
						endY += yofs;
					}
				}
			} else {
				double invGrad = 1 / grad;
				if (dyL > 0) {
					startY = gap + hNorm;
				} else {
					startY = -(gap + hNorm);
				}
				endY = dyL - startY;
				startX = startY / grad;
				endX = dxL - startX;
				if (A_4 != (sbyte)EdgeAnchor.Center) {
					double xofs = wNorm + Math.Abs(hNorm * invGrad);
					if (IsLeft(A_4, dxL, dyL)) {
						startX -= xofs;
						endX -= xofs;
					} else {
						startX += xofs;
						endX += xofs;
					}
				}
			}
			double spanX = endX - startX;
			double spanY = endY - startY;
			// If the shortened span points against the segment direction, the segment is shorter
			// than the label. The midpoint is then used for every ratio.
			if (spanX * dxL < 0 || spanY * dyL < 0) {
				// segment too short: use its midpoint
				return new Point2D((startX + endX) * 0.5 - wNorm, (startY + endY) * 0.5 - hNorm);
			}
			return new Point2D(startX + spanX * ratio - wNorm,
				startY + spanY * ratio - hNorm);

		}

		/// <summary>
		/// Above is always above and Below never is. Left/right of the edge becomes above depending
		/// on the x direction of travel.
		/// </summary>
		private static bool IsAbove(sbyte position, double dx, double dy) {
			if (position == (sbyte)EdgeAnchor.Above) return true;
			if (position == (sbyte)EdgeAnchor.Below) return false;
			if (dx > 0 && position == (sbyte)EdgeAnchor.LeftOfEdge) return true;
			if (dx < 0 && position == (sbyte)EdgeAnchor.RightOfEdge) return true;
			return false;
		}

		/// <summary>
		/// Left/right of the edge becomes left depending on the y direction of travel.
		/// </summary>
		private static bool IsLeft(sbyte position, double dx, double dy) {
			if (position == (sbyte)EdgeAnchor.Above) return true;
			if (position == (sbyte)EdgeAnchor.Below) return false;
			if (dy > 0 && position == (sbyte)EdgeAnchor.RightOfEdge) return true;
			if (dy < 0 && position == (sbyte)EdgeAnchor.LeftOfEdge) return true;
			return false;
		}

		// Computes the total path length and, per segment, its length relative to it and its start distance.
		private double FillPathInformation(PointPath path, double[] segmentLength, double[] segmentStart) {
			Point2D current = null;
			Point2D last = null;
			IPointCursor cursor = path.Points();
			if (!cursor.Ok) {
				return 0;
			}
			double fullLength = 0;
			current = cursor.Point;
			cursor.Next();
			for (; cursor.Ok; cursor.Next()) {
				last = current;
				current = cursor.Point;
				double dx = last.X - current.X;
				double dy = last.Y - current.Y;
				fullLength += Math.Sqrt(dx * dx + dy * dy);
			}
			cursor = path.Points();
			current = cursor.Point;
			cursor.Next();
			double start = 0;
			int index = 0;
			for (; cursor.Ok; cursor.Next()) {
				last = current;
				current = cursor.Point;
				double dx = last.X - current.X;
				double dy = last.Y - current.Y;
				double length = Math.Sqrt(dx * dx + dy * dy);
				segmentStart[index] = start;
				segmentLength[index] = length / fullLength;
				start += length;
				index++;
			}
			return fullLength;
		}

        
		private static readonly EdgeLabelParameter DefaultModelCrop = new EdgeLabelParameter(0, 0, new Vector2D(0, 0), 0, 0);
        private static readonly EdgeLabelParameter DefaultModelSliding = new EdgeLabelParameter(0, 0, new Vector2D(0, 0), 2, 0);

		// Describes a label position on an edge.
		public class EdgeLabelParameter {

			public EdgeLabelParameter(int s, double r, Vector2D v, sbyte p, double aRatio) {

				this._SegmentNumber = s;

				this._Ratio = r;

				// The offset is copied, so later changes to the caller's vector do not affect this
				// parameter.
				this._Offset = new Vector2D(v);

				this._LabelPosition = p;

				this._AbsRatio = aRatio;
			}

			private int _SegmentNumber;
			private double _Ratio;
			private Vector2D _Offset;
			private sbyte _LabelPosition;
			private double _AbsRatio;

			// Gets the segment number relating to the specific label; negative values count from the end.
			public virtual int SegmentNumber {
				get { return this._SegmentNumber; }
            }

			// Gets the ratio along the segment relating to the specific label.
			public virtual double Ratio {
				get { return this._Ratio; }
            }

			// Gets an additional shift to the results of the label position.
			public virtual Vector2D OffsetVector {
				get { return this._Offset; }
            }

			
			// Gets the position of the label relative to its
			// associated edge.
			public virtual sbyte LabelPosition {
				get { return this._LabelPosition; }
            }

			// Gets the absolute ratio for the given segment (related to whole length).
			public virtual double AbsRatio {
				get { return this._AbsRatio; }
            }
		}

	}
}
