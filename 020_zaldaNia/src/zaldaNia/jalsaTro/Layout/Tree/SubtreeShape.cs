/*
 * Records, for one subtree root, the outline of the whole subtree as four piecewise linear border
 * lines: indices 0 and 2 run over x, 1 and 3 over y, and AddRectangleBorders treats them as top,
 * right, bottom and left. Placers start from the node-only shape the constructor builds and widen
 * it with segments, rectangles, rotated rectangles, edge paths and other shapes' lines. Bend
 * points and the connector are kept relative to the origin, so Move only shifts the lines, origin
 * and node layout. TransformInto maps a shape through a matrix and reindexes its lines by
 * transformed direction.
 */
namespace zaldaNia.jalsaTro.Layout.Tree
{
	using System;
	using zaldaNia.jalsaTro.Algorithms;
	using zaldaNia.jalsaTro.Algorithms.Geometry;
	using zaldaNia.jalsaTro.Util;
	using zaldaNia.jalsaTro.Util.Geom;
	using zaldaNia.jalsaTro.Layout;
	using Matrix = zaldaNia.jalsaTro.Layout.Tree.NodePlacerBase.Matrix;
	using Vector = zaldaNia.jalsaTro.Layout.Tree.NodePlacerBase.Vector;

	public partial class GenericTreeLayouter
	{
		/// <summary> This class is used to persist a shape of an entire subtree. 
		/// Every node is associated with one of these objects, which provides
		/// information about the bounds of the entire subtree that has the node as root
		/// node. The coordinates are stored as relative displacements to the origin.
		/// </summary>
		public sealed class SubtreeShape
		{
			/// <summary>
			/// Tolerance under which an up vector component counts as zero in isOrthogonalShape.
			/// </summary>
			private const double Epsilon = 0.0001;

			private PiecewiseLinearFunction[] borderLines;
			/// <summary>
			/// Used by GenericTreeLayouter: first the origin before placement, then the move made
			/// by the placer, then the accumulated move.
			/// </summary>
			internal double shiftX;
			internal double shiftY;

			private double originX;
			private double originY;
			/// <summary>
			/// Stored relative to the origin, in the order they were added; null until the first
			/// AddBendPoint.
			/// </summary>
			private IList bendPoints;
			private double connectorX;
			private double connectorY;
			private sbyte kind;

			private Node root;
			private INodeLayout nodeLayout;

			internal SubtreeShape(Node node, INodeLayout layout)
			{
				borderLines = new PiecewiseLinearFunction[4];
				root = node;
				nodeLayout = layout;
				originX = layout.X;
				originY = layout.Y;
				double width = layout.Width;
				// A zero or negative size becomes 1 centred on the original position, so every
				// border line has a non-empty range. Example: a zero-width node at x=10 spans 9.5
				// to 10.5.
				if (width <= 0d)
				{
					width = 1d;
					originX -= 0.5;
				}
				double height = layout.Height;
				if (height <= 0d)
				{
					height = 1d;
					originY -= 0.5;
				}
				borderLines[0] = new PiecewiseLinearFunction(0d, width, 0d);
				borderLines[0].ShiftPositions(originX);
				borderLines[0].rilsodnlaoeind(originY);
				borderLines[2] = new PiecewiseLinearFunction(0d, width, 0d);
				borderLines[2].ShiftPositions(originX);
				borderLines[2].rilsodnlaoeind(originY + height);
				borderLines[1] = new PiecewiseLinearFunction(0d, height, 0d);
				borderLines[1].ShiftPositions(originY);
				borderLines[1].rilsodnlaoeind(originX + width);
				borderLines[3] = new PiecewiseLinearFunction(0d, height, 0d);
				borderLines[3].ShiftPositions(originY);
				borderLines[3].rilsodnlaoeind(originX);
				// Nodes with an in-edge take the connector from the point returned for that edge,
				// plus half the size; the root keeps 0,0.
				if (node.InDegree > 0)
				{
					LayoutGraph graph = (LayoutGraph) node.Graph;
					Point2D sourcePoint = graph.epjibqnlbckasebad(node.FirstInEdge);
					connectorX = sourcePoint.XValue + width * 0.5;
					connectorY = sourcePoint.YValue + height * 0.5;
				}
				else
				{
					connectorX = 0d;
					connectorY = 0d;
				}
				kind = 1;
			}

			public RectangleBase.Double CoreBounds
			{
				get { return new RectangleBase.Double(nodeLayout.X, nodeLayout.Y, nodeLayout.Width, nodeLayout.Height); }
			}

			public RectangleBase Bounds
			{
				get
				{
					double minX = MinX;
					double minY = MinY;
					return new RectangleBase.Double(minX, minY, MaxX - minX, MaxY - minY);
				}
			}

			/// <summary>
			/// The last bend point, when any exist, replaces the connector; either way the stored
			/// relative value is turned absolute by adding the origin.
			/// </summary>
			public double ConnectorX
			{
				get
				{
					if (bendPoints == null)
					{
						return connectorX + originX;
					}
					return ((Point2D) bendPoints.Get(bendPoints.Count - 1)).XValue + originX;
				}
			}

			public double ConnectorY
			{
				get
				{
					if (bendPoints == null)
					{
						return connectorY + originY;
					}
					return ((Point2D) bendPoints.Get(bendPoints.Count - 1)).YValue + originY;
				}
			}

			/// <summary>
			/// Widens the borders along the chain from the connector through each bend in stored
			/// order, using absolute coordinates.
			/// </summary>
			public void AddBendsToBorders()
			{
				if (bendPoints != null)
				{
					double x = connectorX + originX;
					double y = connectorY + originY;
					for (int i = 0; i < bendPoints.Count; i++)
					{
						Point2D bend = (Point2D) bendPoints.Get(i);
						AddSegmentBorders(x, y, bend.XValue + originX, bend.YValue + originY);
						x = bend.XValue + originX;
						y = bend.YValue + originY;
					}
				}
			}

			public void AddBendPoint(double x, double y)
			{
				if (bendPoints == null)
				{
					bendPoints = new ObjectList(8);
				}
				bendPoints.Add(new Point2D(x - originX, y - originY));
			}

			public void AddEdgePathBorders(LayoutGraph lg, Edge e)
			{
				dlnsbikeset path = lg.krhslnorobgml(e);
				Point2D source = lg.oseimpqprtkiionla(e);
				double x = source.XValue;
				double y = source.YValue;

				for (int i = 0; i < path.GetPointCount(); i++)
				{
					Point2D point = path.GetPoint(i);
					AddSegmentBorders(x, y, point.XValue, point.YValue);
					x = point.XValue;
					y = point.YValue;
				}
				Point2D target = lg.qhnipfhnthllolqhk(e);
				AddSegmentBorders(x, y, target.XValue, target.YValue);
			}

			/// <summary>
			/// Appends the bends last to first, so the bend that ConnectorX reports comes first in
			/// the path.
			/// </summary>
			public void WriteBendPointsToPath(dlnsbikeset path)
			{
				if (bendPoints != null)
				{
					for (int i = bendPoints.Count - 1; i >= 0; i--)
					{
						Point2D bend = (Point2D) bendPoints.Get(i);
						path.AddPoint(bend.XValue + originX, bend.YValue + originY);
					}
				}
			}

			public SideFlags Kind
			{
				get { return (SideFlags) kind; }
			}

			public void AddSegmentBorders(double x1, double y1, double x2, double y2)
			{
				double minX = x1 < x2 ? x1 : x2;
				double maxX = x1 < x2 ? x2 : x1;
				double yAtMinX = x1 < x2 ? y1 : y2;
				double yAtMaxX = x1 < x2 ? y2 : y1;
				double minY = y1 < y2 ? y1 : y2;
				double maxY = y1 < y2 ? y2 : y1;
				double xAtMinY = y1 < y2 ? x1 : x2;
				double xAtMaxY = y1 < y2 ? x2 : x1;

				bool wide = Math.Abs(x1 - x2) > 1d;
				bool tall = Math.Abs(y1 - y2) > 1d;

				if (wide && tall)
				{
					borderLines[0].ApplyMinimum(new PiecewiseLinearFunction(minX, maxX, yAtMinX, yAtMaxX));
					borderLines[1].ApplyMaximum(new PiecewiseLinearFunction(minY, maxY, xAtMinY, xAtMaxY));
					borderLines[2].ApplyMaximum(new PiecewiseLinearFunction(minX, maxX, yAtMinX, yAtMaxX));
					borderLines[3].ApplyMinimum(new PiecewiseLinearFunction(minY, maxY, xAtMinY, xAtMaxY));
				}
				else if (wide)
				{
					borderLines[0].TakeMaximumWith(minX, maxX, minY);
					borderLines[1].TakeMinimumWith(minY - 0.5, maxY + 0.5, maxX);
					borderLines[2].TakeMinimumWith(minX, maxX, maxY);
					borderLines[3].TakeMaximumWith(minY - 0.5, maxY + 0.5, minX);
				}
				else if (tall)
				{
					borderLines[0].TakeMaximumWith(minX - 0.5, maxX + 0.5, minY);
					borderLines[1].TakeMinimumWith(minY, maxY, maxX);
					borderLines[2].TakeMinimumWith(minX - 0.5, maxX + 0.5, maxY);
					borderLines[3].TakeMaximumWith(minY, maxY, minX);
				}
				else
				{
					borderLines[0].TakeMaximumWith(minX - 0.5, maxX + 0.5, minY);
					borderLines[1].TakeMinimumWith(minY - 0.5, maxY + 0.5, maxX);
					borderLines[2].TakeMinimumWith(minX - 0.5, maxX + 0.5, maxY);
					borderLines[3].TakeMaximumWith(minY - 0.5, maxY + 0.5, minX);
				}
			}

			public void AddRectangleBorders(double x, double y, double width, double height)
			{
				PiecewiseLinearFunction top = GetBorderLine(0);
				PiecewiseLinearFunction right = GetBorderLine(1);
				PiecewiseLinearFunction bottom = GetBorderLine(2);
				PiecewiseLinearFunction left = GetBorderLine(3);
				// A zero extent leaves the lines along that direction unchanged.
				if (width > 0d)
				{
					top.TakeMaximumWith(x, x + width, y);
					bottom.TakeMinimumWith(x, x + width, y + height);
				}
				if (height > 0d)
				{
					right.TakeMinimumWith(y, y + height, x + width);
					left.TakeMaximumWith(y, y + height, x);
				}
			}

			/// <summary>
			/// A rectangle whose up vector lies on an axis (within Epsilon) is added as its
			/// bounding box; any other is added as its four edges, with the modulo closing the last
			/// corner back to the first.
			/// </summary>
			internal void AddPolygonBorders(OrientedRectangle rectangle)
			{
				if (isOrthogonalShape(rectangle))
				{
					RectangleD box = rectangle.BoundingBox;
					AddRectangleBorders(box.X, box.Y, box.Width, box.Height);
					return;
				}

				Point2D[] corners = OrientedRectangle.GetCorners(rectangle);
				for (int i = 0; i < corners.Length; i++)
				{
					Point2D current = corners[i];
					Point2D next = corners[(i + 1) % corners.Length];
					AddSegmentBorders(current.XValue, current.YValue, next.XValue, next.YValue);
				}
			}

			private static bool isOrthogonalShape(OrientedRectangle rectangle)
			{
				return Math.Abs(rectangle.UpX) < Epsilon || Math.Abs(rectangle.UpY) < Epsilon;
			}

			/// <summary>
			/// Merges the other shape's lines into this one with the same minimum and maximum
			/// choice per line that diagonal segments use.
			/// </summary>
			public void CopyBorderLinesFrom(SubtreeShape other)
			{
				borderLines[0].ApplyMinimum(other.borderLines[0]);
				borderLines[1].ApplyMaximum(other.borderLines[1]);
				borderLines[2].ApplyMaximum(other.borderLines[2]);
				borderLines[3].ApplyMinimum(other.borderLines[3]);
			}

			/// <summary>
			/// Each extent combines the ranges of the two lines that run along that axis with the
			/// values of the line on that side.
			/// </summary>
			public double MinX
			{
				get { return Math.Min(borderLines[0].Min, Math.Min(borderLines[2].Min, borderLines[3].MinValue)); }
			}

			public double MinY
			{
				get { return Math.Min(borderLines[0].MinValue, Math.Min(borderLines[1].Min, borderLines[3].Min)); }
			}

			public double MaxX
			{
				get { return Math.Max(borderLines[0].Max, Math.Max(borderLines[2].Max, borderLines[1].MaxValue)); }
			}

			public double MaxY
			{
				get { return Math.Max(borderLines[1].Max, Math.Max(borderLines[2].MaxValue, borderLines[3].Max)); }
			}

			/// <summary>
			/// Only indices 0 to 3 exist; any other value throws.
			/// </summary>
			public PiecewiseLinearFunction GetBorderLine(int index)
			{
				if (index < 0 || index > 3)
				{
					throw new ArgumentException("Unknown border line index" + index);
				}
				return borderLines[index];
			}

			public void Move(double dx, double dy)
			{
				borderLines[0].ShiftPositions(dx);
				borderLines[0].rilsodnlaoeind(dy);
				borderLines[1].ShiftPositions(dy);
				borderLines[1].rilsodnlaoeind(dx);
				borderLines[2].ShiftPositions(dx);
				borderLines[2].rilsodnlaoeind(dy);
				borderLines[3].ShiftPositions(dy);
				borderLines[3].rilsodnlaoeind(dx);
				this.originX += dx;
				this.originY += dy;
				nodeLayout.SetLocation(nodeLayout.X + dx, nodeLayout.Y + dy);
			}

			public double OriginX
			{
				get { return originX; }
			}

			public double OriginY
			{
				get { return originY; }
			}

			/// <summary>
			/// The copy gets a new NodeLayout, so transforming it never moves the real node; kind
			/// is copied unchanged.
			/// </summary>
			public SubtreeShape CreateTransformedCopy(Matrix matrix)
			{
				SubtreeShape copy = new SubtreeShape(root, new NodeLayout());
				copy.kind = kind;
				TransformInto(copy, matrix);
				return copy;
			}

			/// <summary>
			/// Size, origin, connector and bends are multiplied by the matrix. Each border line is
			/// converted by hkiiffaion with flags taken from the signs of the inverse matrix's
			/// column sums, and stored at the index of its own direction after transformation.
			/// </summary>
			public void TransformInto(SubtreeShape toShape, Matrix modificationMatrix)
			{
				Vector size = Vector.Create(nodeLayout.Width, nodeLayout.Height).Transform(modificationMatrix);
				toShape.nodeLayout.SetSize(size.GetComponent(0), size.GetComponent(1));
				Vector origin = Vector.Create(originX, originY).Transform(modificationMatrix);
				toShape.originX = origin.GetComponent(0);
				toShape.originY = origin.GetComponent(1);
				toShape.nodeLayout.SetLocation(origin.GetComponent(0), origin.GetComponent(1));
				Vector connector = Vector.Create(connectorX, connectorY).Transform(modificationMatrix);
				toShape.connectorX = connector.GetComponent(0);
				toShape.connectorY = connector.GetComponent(1);

				PiecewiseLinearFunction[] transformedLines = new PiecewiseLinearFunction[4];
				for (int i = 0; i < borderLines.Length; i++)
				{
					PiecewiseLinearFunction line = borderLines[i];
					Matrix inverse = modificationMatrix.GetInverse();
					PiecewiseLinearFunction transformed;
					if (i == 0 || i == 2)
					{
						Vector column0 = inverse.GetColumnVector(0);
						Vector column1 = inverse.GetColumnVector(1);
						transformed = line.hkiiffaion(column1.Sum() < 0d, column0.Sum() < 0d);
					}
					else
					{
						Vector column0 = inverse.GetColumnVector(0);
						Vector column1 = inverse.GetColumnVector(1);
						transformed = line.hkiiffaion(column0.Sum() < 0d, column1.Sum() < 0d);
					}
					transformedLines[Vector.FromDirection(i).Transform(modificationMatrix).GetDirectionIndex()] = transformed;
				}

				toShape.borderLines = transformedLines;
				if (bendPoints != null)
				{
					IList transformedBends = new ObjectList();
					IIterator it = bendPoints.GetIterator();
					while (it.HasNext)
					{
						Point2D bend = (Point2D) it.Next();
						Vector transformedBend = Vector.FromPoint(bend).Transform(modificationMatrix);
						transformedBends.Add(new Point2D(transformedBend.GetComponent(0), transformedBend.GetComponent(1)));
					}

					toShape.bendPoints = transformedBends;
				}
			}

			internal Node GetRootNode()
			{
				return root;
			}

			internal INodeLayout GetNodeLayout()
			{
				return nodeLayout;
			}

			public override String ToString()
			{
				return "SubtreeShape{x=" + originX + ", y=" + originY + ", dx=" + shiftX + ", dy=" + shiftY
					+ ", borderLines=" + (borderLines != null ? ArrayHelper.a((Array) borderLines) : null) + "}";
			}
		}
	}
}
