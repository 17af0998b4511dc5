/*
 * Lays out a tree subtree in a fixed "model" orientation and maps it onto the real drawing through
 * one of eight 2×2 orientation matrices: identity, rotations and mirrors. LayoutSubtree stores the
 * shape providers and the graph in fields. It asks the subclass for the root shape, passing the
 * parent connector side in model terms, then applies the matrix and returns the shape.
 * AssignConnectors works the other way, turning each child's model side into a real side code.
 * Both calls set the graph field back to null when they finish, so the protected helpers that read
 * it only work inside them. ChildAlignment shifts a root shape horizontally against its children,
 * and the nested Matrix and Vector classes keep shared instances so that directions can be
 * compared by reference.
 */
using System.Text;
using System;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Geometry;
using zaldaNia.jalsaTro.Util;
using zaldaNia.jalsaTro.Util.Geom;
namespace zaldaNia.jalsaTro.Layout.Tree
{
	public abstract class NodePlacerBase : IOrderedSubtreePlacer
	{
		/// <summary>
		/// Set only while LayoutSubtree or AssignConnectors runs and reset to null in their finally
		/// blocks; GetEdgePoint and GetParentPortConstraint read it, so they must be called from
		/// inside those methods.
		/// </summary>
		protected LayoutGraph graph;
		/// <summary>
		/// Model coordinates times this matrix give real coordinates. Its Inverse is assigned only
		/// for the Matrix static instances, so every inverse-based conversion here relies on being
		/// given one of them.
		/// </summary>
		protected readonly Matrix modificationMatrix;
		/// <summary>
		/// Valid only during LayoutSubtree; CreateSubtreeShape and CreateNodeShape cast its values
		/// to GenericTreeLayouter.SubtreeShape.
		/// </summary>
		protected IDataAccessor subtreeShapeProvider;
		protected IDataAccessor nodeShapeProvider;
		/// <summary>
		/// A new list is created at the start of each LayoutSubtree call, and every shape made by
		/// CreateSubtreeShape is appended to it.
		/// </summary>
		protected IList createdChildren;

		/// <summary>
		/// Called once per LayoutSubtree with the parent side already in model terms; the returned
		/// shape is still in model coordinates until ApplyModification runs.
		/// </summary>
		protected abstract TransformableShape CreateRootShape(Node localRoot, ConnectorSide parentConnectorDirection);

		/// <summary>
		/// Returns the child's side in model terms; AssignConnectors converts it with
		/// ToRealDirection.
		/// </summary>
		protected abstract ConnectorSide GetChildConnectorDirection(Node child);

		internal double SpacingValue = 20d;

		protected NodePlacerBase(Matrix modificationMatrix)
		{
			this.modificationMatrix = modificationMatrix;
		}

		public virtual ISubtreeLayoutStrategy CreateLayoutStrategy(GenericTreeLayouter layouter, LayoutGraph graph, Node currentRoot)
		{
			return null;
		}

		/// <summary>
		/// Converts the graph's real edge point into model coordinates using the inverse matrix; a
		/// null point stays null.
		/// </summary>
		protected virtual Point2D GetEdgePoint(Edge edge)
		{
			return TransformPoint(modificationMatrix, graph.GetEdgePoint(edge));
		}

		internal virtual my.EdgeRouting CreateEdgeLayout(Edge edge, TransformableShape childShape)
		{
			return new my.EdgeRouting(modificationMatrix, graph, edge, childShape);
		}

		internal virtual my.PortSideSetter CreateSubtreeLayout(Node root, TransformableShape shape)
		{
			return new my.PortSideSetter(CreateNodeShape(root), shape);
		}

		protected virtual TransformableShape CreateNodeShape(Node node)
		{
			return new TransformableShape(modificationMatrix, (GenericTreeLayouter.SubtreeShape)nodeShapeProvider.Get(node));
		}

		/// <summary>
		/// Works only inside LayoutSubtree, because createdChildren and subtreeShapeProvider are
		/// set there.
		/// </summary>
		protected virtual TransformableShape CreateSubtreeShape(Node node)
		{
			TransformableShape shape = new TransformableShape(modificationMatrix, (GenericTreeLayouter.SubtreeShape)subtreeShapeProvider.Get(node));
			createdChildren.Add(shape);
			return shape;
		}

		/// <summary>
		/// Stores a real side code on each child reached by an outgoing edge. For example, under
		/// Rot90 a model East side becomes real North, which is stored as 0.
		/// </summary>
		public virtual void AssignConnectors(Node localRoot, DoubleDataProvider connectorMap)
		{
			graph = (LayoutGraph)localRoot.Graph;
			try
			{
				for(Edge edge = localRoot.FirstOutEdge; edge != null; edge = edge.NextOutEdge)
				{
					Node child = edge.Target;
					ConnectorSide modelDirection = GetChildConnectorDirection(child);
					sbyte realDirection = ToRealDirection(modelDirection);
					connectorMap.SetInt(child, realDirection);
				}
			}
			finally
			{
				graph = null;
			}
		}

		/// <summary>
		/// Uses the source-side constraint of the incoming edge, which is the parent's end of that
		/// edge. It falls back to Any when there is no incoming edge or no constraint, then
		/// converts the result to model terms.
		/// </summary>
		protected virtual PortConstraint GetParentPortConstraint(Node localRoot)
		{
			Edge inEdge = localRoot.FirstInEdge;
			PortConstraint constraint = null;
			if(inEdge != null)
				constraint = PortConstraint.GetSourcePortConstraint(graph, inEdge);
			if(constraint == null)
				constraint = PortConstraint.Create(PortConstraintType.Any);
			return ToModelPortConstraint(constraint);
		}

		private PortConstraint ToModelPortConstraint(PortConstraint constraint)
		{
			Vector direction;
			// A constraint with no side flag, such as Any, is returned unchanged.
			if(constraint.AtNorth)
				direction = Vector.North;
			else if(constraint.AtEast)
				direction = Vector.East;
			else if(constraint.AtSouth)
				direction = Vector.South;
			else if(constraint.AtWest)
				direction = Vector.West;
			else
				return constraint;
			// Under Rot90 the inverse is Rot270, which turns real North (0,-1) into model East
			// (1,0). Equals is plain reference equality here, because Vector does not override it;
			// it matches because Transform returns the shared direction instances from
			// Vector.Create.
			Vector modelDirection = direction.Transform(modificationMatrix.GetInverse());
			if(modelDirection.Equals(Vector.North)) return PortConstraint.Create(PortConstraintType.North);
			if(modelDirection.Equals(Vector.East)) return PortConstraint.Create(PortConstraintType.East);
			if(modelDirection.Equals(Vector.South)) return PortConstraint.Create(PortConstraintType.South);
			if(modelDirection.Equals(Vector.West)) return PortConstraint.Create(PortConstraintType.West);
			throw new Exception("Should not reach... " + constraint);
		}

		/// <summary>
		/// Codes are 0 North, 1 East, 2 South, 3 West, -1 Any and -2 None, the same indices that
		/// Vector.GetDirectionIndex uses.
		/// </summary>
		protected virtual sbyte ToRealDirection(ConnectorSide modelDirection)
		{
			Vector direction;
			switch(modelDirection)
			{
				case ConnectorSide.North:
					direction = Vector.North;
					break;
				case ConnectorSide.East:
					direction = Vector.East;
					break;
				case ConnectorSide.South:
					direction = Vector.South;
					break;
				case ConnectorSide.West:
					direction = Vector.West;
					break;
				case ConnectorSide.Any:
					return -1;
				case ConnectorSide.None:
					return -2;
				default:
					throw new ArgumentException("Not implemented for " + (sbyte)modelDirection);
			}
			// This is the forward, model-to-real transform. Under MirHor, model North (0,-1)
			// becomes (0,1), which is South and code 2.
			Vector realDirection = direction.Transform(modificationMatrix);
			if(realDirection.Equals(Vector.North)) return 0;
			if(realDirection.Equals(Vector.East)) return 1;
			if(realDirection.Equals(Vector.South)) return 2;
			if(realDirection.Equals(Vector.West)) return 3;
			throw new Exception("Should not reach... " + (sbyte)modelDirection);
		}

		/// <summary>
		/// Mirrors ToRealDirection but uses the inverse matrix, so it maps a real side to a model
		/// code; LayoutSubtree casts the result back to ConnectorSide.
		/// </summary>
		protected virtual sbyte ToModelDirection(ConnectorSide realDirection)
		{
			Vector direction;
			switch(realDirection)
			{
				case ConnectorSide.North:
					direction = Vector.North;
					break;
				case ConnectorSide.East:
					direction = Vector.East;
					break;
				case ConnectorSide.South:
					direction = Vector.South;
					break;
				case ConnectorSide.West:
					direction = Vector.West;
					break;
				case ConnectorSide.Any:
					return -1;
				case ConnectorSide.None:
					return -2;
				default:
					throw new ArgumentException("Not implemented for " + (sbyte)realDirection);
			}
			Vector modelDirection = direction.Transform(modificationMatrix.GetInverse());
			if(modelDirection.Equals(Vector.North)) return 0;
			if(modelDirection.Equals(Vector.East)) return 1;
			if(modelDirection.Equals(Vector.South)) return 2;
			if(modelDirection.Equals(Vector.West)) return 3;
			throw new Exception("Should not reach... " + (sbyte)realDirection);
		}

		public virtual GenericTreeLayouter.SubtreeShape LayoutSubtree(IDataAccessor nodeShapeProvider, IDataAccessor subtreeShapeProvider, LayoutGraph graph, Node localRoot, ConnectorSide parentConnectorDirection)
		{
			this.subtreeShapeProvider = subtreeShapeProvider;
			this.nodeShapeProvider = nodeShapeProvider;
			this.graph = graph;
			try
			{
				createdChildren = new ObjectList();
				// parentConnectorDirection arrives in real terms, so it is turned into model terms
				// before the subclass sees it.
				TransformableShape rootShape = CreateRootShape(localRoot, (ConnectorSide)ToModelDirection(parentConnectorDirection));
				// Moves the shape built in model space into real coordinates before it is
				// returned.
				rootShape.ApplyModification();
				return rootShape.GetShape();
			}
			finally
			{
				this.subtreeShapeProvider = null;
				this.nodeShapeProvider = null;
				this.graph = null;
			}
		}

		public virtual Matrix ModificationMatrix
		{
			get { return modificationMatrix; }
		}

		/// <summary>
		/// The comparer depends only on the matrix. m00 == 0 marks the axis-swapping matrices
		/// (Rot90, Rot270 and the two mirror-rotations), which select the other comparer mode. A
		/// negative sum of the deciding column reverses the order: Rot90's column 1 is (-1,0), so
		/// it is reversed, while Rot270's (1,0) is kept. Rot180 and MirVert have column 0 equal to
		/// (-1,0) and are reversed; Default and MirHor are not.
		/// </summary>
		public virtual System.Collections.IComparer CreateChildComparer()
		{
			TreeEdgeRouter.EdgeOrderComparer comparer;
			if(modificationMatrix.Get(0, 0) == 0d)
			{
				comparer = new TreeEdgeRouter.EdgeOrderComparer(true);
				if(modificationMatrix.GetColumnVector(1).Sum() < 0d)
					comparer.SetDirection(-1);
			}
			else
			{
				comparer = new TreeEdgeRouter.EdgeOrderComparer(false);
				if(modificationMatrix.GetColumnVector(0).Sum() < 0d)
					comparer.SetDirection(-1);
			}
			return comparer;
		}

		/// <summary>
		/// Maps a real point into model space with the inverse matrix. Only the axes are rotated or
		/// mirrored; there is no translation.
		/// </summary>
		public static Point2D TransformPoint(Matrix modificationMatrix, Point2D realWorldPoint)
		{
			if(realWorldPoint == null) return null;
			Vector realWorld = Vector.Create(realWorldPoint.X, realWorldPoint.Y);
			Vector model = realWorld.Transform(modificationMatrix.GetInverse());
			return new Point2D(model.GetComponent(0), model.GetComponent(1));
		}

		public virtual double Spacing
		{
			get { return SpacingValue; }
			set { SpacingValue = value; }
		}

		/// <summary>
		/// Builds a new comparer on every call.
		/// </summary>
		public virtual System.Collections.IComparer GetChildComparer()
		{
			return CreateChildComparer();
		}

		/// <summary>
		/// Strategies that shift a root shape along the model x axis relative to its children's
		/// shapes; Align computes the children's union bounds once and each subclass only chooses
		/// the offset.
		/// </summary>
		public abstract class ChildAlignment
		{
			protected abstract void ApplyAlignment(TransformableShape rootShape, IList shapes, RectangleBase shapeBounds, double spacing);

			internal void Align(TransformableShape rootShape, IList shapes, double spacing)
			{
				ApplyAlignment(rootShape, shapes, GetBounds(shapes), spacing);
			}

			internal void Align(TransformableShape rootShape, TransformableShape[] shapes, double spacing)
			{
				Align(rootShape, ArrayHelper.AsList(shapes), spacing);
			}

			protected static RectangleBase GetBounds(IList shapes)
			{
				// double.MaxValue marks x and y as not yet set, so the first shape only sets the
				// origin and does not widen the box.
				RectangleBase.Double bounds = new RectangleBase.Double(double.MaxValue, double.MaxValue, 0d, 0d);
				IIterator iter = shapes.GetIterator();
				while(iter.HasNext)
				{
					TransformableShape shape = (TransformableShape)iter.Next();
					double minx = shape.GetMinX();
					if(minx < bounds.x)
					{
						if(bounds.x != double.MaxValue)
							bounds.width += bounds.x - minx;
						bounds.x = minx;
					}
					double miny = shape.GetMinY();
					if(miny < bounds.y)
					{
						if(bounds.y != double.MaxValue)
							bounds.height += bounds.y - miny;
						bounds.y = miny;
					}
					double maxx = shape.GetMaxX();
					if(maxx > bounds.x + bounds.width)
						bounds.width = maxx - bounds.x;
					double maxy = shape.GetMaxY();
					if(maxy > bounds.y + bounds.height)
						bounds.height = maxy - bounds.y;
				}
				return bounds;
			}

			protected ChildAlignment()
			{
			}

			public static readonly ChildAlignment Center = new CenterAlignment();
			public static readonly ChildAlignment Median = new MedianAlignment();
			public static readonly ChildAlignment Leading = new LeadingAlignment();
			public static readonly ChildAlignment Trailing = new TrailingAlignment();
			public static readonly ChildAlignment Left = new LeftAlignment();
			public static readonly ChildAlignment Right = new RightAlignment();
			public static readonly ChildAlignment CenterOverChildren = new CenterOverChildrenAlignment();
			/// <summary>
			/// Median is not in this list; it holds the other six alignments.
			/// </summary>
			public static readonly ChildAlignment[] All = new ChildAlignment[] { Center, CenterOverChildren, Leading, Left, Right, Trailing };

			private sealed class CenterAlignment : ChildAlignment
			{
				protected override void ApplyAlignment(TransformableShape rootShape, IList shapes, RectangleBase shapeBounds, double spacing)
				{
					// center alignment
					rootShape.MoveHorizontally(-rootShape.GetBounds().CenterX + shapeBounds.CenterX);
				}
			}

			private sealed class MedianAlignment : ChildAlignment
			{
				protected override void ApplyAlignment(TransformableShape rootShape, IList shapes, RectangleBase shapeBounds, double spacing)
				{
					// median
					Node localRoot = rootShape.GetShape().GetRootNode();
					ILayoutDataProvider graph = (ILayoutDataProvider)localRoot.Graph;
					double xOffset;
					// The middle shape's connector x decides the position; for an even count the
					// two middle shapes are averaged, so with 4 shapes indices 2 and 1 are used.
					// The order is that of the list given to Align.
					if(shapes.Count % 2 == 0)
					{
						TransformableShape will1 = (TransformableShape)shapes.Get(shapes.Count / 2);
						TransformableShape will2 = (TransformableShape)shapes.Get(shapes.Count / 2 - 1);
						xOffset = (will1.GetConnectorX() + will2.GetConnectorX()) / 2d;
					}
					else
					{
						TransformableShape will = (TransformableShape)shapes.Get(shapes.Count / 2);
						xOffset = will.GetConnectorX();
					}
					// Centres the root's own node box over that x, not its whole subtree shape;
					// the node layout is brought into model coordinates with the inverse matrix.
					NodeBox rootBox = new NodeBox(rootShape.GetModificationMatrix().GetInverse(), graph.GetNodeLayout(localRoot));
					rootShape.MoveHorizontally(-rootBox.GetCenterX() + xOffset);
				}
			}

			private sealed class LeadingAlignment : ChildAlignment
			{
				protected override void ApplyAlignment(TransformableShape rootShape, IList shapes, RectangleBase shapeBounds, double spacing)
				{
					// The root's right edge ends spacing before the children's min x. For MinX
					// 100, root width 40 and spacing 20, the root spans 40 to 80.
					rootShape.MoveHorizontally(-rootShape.GetMinX() + shapeBounds.MinX - rootShape.GetBounds().Width - spacing);
				}
			}

			private sealed class TrailingAlignment : ChildAlignment
			{
				protected override void ApplyAlignment(TransformableShape rootShape, IList shapes, RectangleBase shapeBounds, double spacing)
				{
					// The root's left edge starts spacing after the children's max x; MaxX 200
					// with spacing 20 starts the root at 220.
					rootShape.MoveHorizontally(-rootShape.GetMinX() + (shapeBounds.MaxX + spacing));
				}
			}

			private sealed class LeftAlignment : ChildAlignment
			{
				protected override void ApplyAlignment(TransformableShape rootShape, IList shapes, RectangleBase shapeBounds, double spacing)
				{
					// Lines up the root's left edge with the children's left edge.
					rootShape.MoveHorizontally(-rootShape.GetMinX() + shapeBounds.MinX);
				}
			}

			private sealed class RightAlignment : ChildAlignment
			{
				protected override void ApplyAlignment(TransformableShape rootShape, IList shapes, RectangleBase shapeBounds, double spacing)
				{
					// Lines up the root's right edge with the children's right edge.
					rootShape.MoveHorizontally(-rootShape.GetMinX() + shapeBounds.MaxX - rootShape.GetBounds().Width);
				}
			}

			private sealed class CenterOverChildrenAlignment : ChildAlignment
			{
				/// <summary>
				/// Ignores shapes and shapeBounds; it scans only the node boxes of direct children
				/// found by walking the out edges, so deeper subtrees do not widen the range.
				/// </summary>
				protected override void ApplyAlignment(TransformableShape rootShape, IList shapes, RectangleBase shapeBounds, double spacing)
				{
					Matrix matrix = rootShape.GetModificationMatrix();
					Node localRoot = rootShape.GetShape().GetRootNode();
					ILayoutDataProvider graph = (ILayoutDataProvider)localRoot.Graph;
					double minpos = double.MaxValue;
					double maxpos = double.MinValue;
					// search children extrema
					for(Edge edge = localRoot.FirstOutEdge; edge != null; edge = edge.NextOutEdge)
					{
						Node target = edge.Target;
						NodeBox box = new NodeBox(matrix.Inverse, graph.GetNodeLayout(target));
						double x = box.GetX();
						double width = box.GetWidth();
						if(x < minpos) minpos = x;
						if(x + width > maxpos) maxpos = x + width;
					}
					double rootWidth = rootShape.GetWidth();
					// For children at [0,20] and [80,100] and a root width of 40, the midpoint is
					// 50 and the offset 30, so the root spans 30 to 70.
					double offset = (minpos + maxpos) / 2d - rootWidth / 2d;
					rootShape.MoveHorizontally(-rootShape.GetMinX() + offset);
				}
			}
		}

		/// <summary>
		/// The eight orientations of a square. Vectors are multiplied from the left as rows
		/// (Vector.Transform), so Rot90 turns East (1,0) into North (0,-1).
		/// </summary>
		public class Matrix
		{
			public static readonly Matrix Default = new Matrix(1, 0, 0, 1);
			public static readonly Matrix Rot90 = new Matrix(0, -1, 1, 0);
			public static readonly Matrix Rot180 = new Matrix(-1, 0, 0, -1);
			public static readonly Matrix Rot270 = new Matrix(0, 1, -1, 0);

			public static readonly Matrix MirHor = new Matrix(1, 0, 0, -1);
			public static readonly Matrix MirVert = new Matrix(-1, 0, 0, 1);

			public static readonly Matrix MirHorRot90 = new Matrix(0, -1, -1, 0); // MirVert+Rot90=MirHor+Rot180
			public static readonly Matrix MirVertRot90 = new Matrix(0, 1, 1, 0); // MirVert+Rot270=MirHor+Rot90

			/// <summary>
			/// Read-only list of the eight instances; From searches it so that products come back
			/// as shared instances that carry Inverse.
			/// </summary>
			public static readonly IList Available;

			static Matrix()
			{
				IList available = new ObjectList(10);
				available.Add(Default);
				available.Add(Rot90);
				available.Add(Rot180);
				available.Add(Rot270);
				available.Add(MirHor);
				available.Add(MirVert);
				available.Add(MirHorRot90);
				available.Add(MirVertRot90);
				Available = ListSorter.Unmodifiable(available);
				// Inverse is assigned only here. Rot90 and Rot270 invert each other, while Rot180
				// and all four mirror matrices are their own inverse.
				Default.Inverse = Default;
				Rot90.Inverse = Rot270;
				Rot270.Inverse = Rot90;
				Rot180.Inverse = Rot180;
				MirHor.Inverse = MirHor;
				MirVert.Inverse = MirVert;
				MirHorRot90.Inverse = MirHorRot90;
				MirVertRot90.Inverse = MirVertRot90;
			}

			/// <summary>
			/// Exact comparison works because every entry is 0, 1 or -1 and products of such
			/// entries stay exact. A product of two of the eight matrices is always one of the
			/// eight, so the throw is reached only for other values.
			/// </summary>
			private static Matrix From(double m00, double m01, double m10, double m11)
			{
				for(int i = 0; i < Available.Count; i++)
				{
					Matrix matrix = (Matrix)Available.Get(i);
					if(matrix.Get(0,0) != m00) continue;
					if(matrix.Get(1,0) != m10) continue;
					if(matrix.Get(0,1) != m01) continue;
					if(matrix.Get(1,1) != m11) continue;
					return matrix;
				}
				throw new ArgumentException("No matrix found for the values " + m00 + " " + m01 + " " + m10 + " " + m11);
			}

			readonly double[][] _matrix;
			internal Matrix Inverse;
			private Vector[] columns;
			private Vector[] rows;

			internal Matrix(double m00, double m01, double m10, double m11)
			{
				_matrix = new[] { new double[2], new double[2] };
				_matrix[0][0] = m00;
				_matrix[0][1] = m01;
				_matrix[1][0] = m10;
				_matrix[1][1] = m11;
				// Rows and columns are precomputed once; Multiply, Transform and the comparer
				// choice read them.
				columns = new[] {
				                	Vector.FromComponents(new[] { _matrix[0][0], _matrix[1][0] }),
				                	Vector.FromComponents(new[] { _matrix[0][1], _matrix[1][1] })
				                };
				rows = new[] { Vector.FromComponents(_matrix[0]), Vector.FromComponents(_matrix[1]) };
			}

			internal virtual double Get(int row, int col)
			{
				return _matrix[row][col];
			}

			internal virtual Vector GetRowVector(int row)
			{
				return this.rows[row];
			}

			internal virtual Vector GetColumnVector(int column)
			{
				return this.columns[column];
			}

			/// <summary>
			/// Computes this × other entry by entry; the result is looked up through From, so it is
			/// a shared instance with Inverse set.
			/// </summary>
			public virtual Matrix Multiply(Matrix other)
			{
				double m00 = GetRowVector(0).Dot(other.GetColumnVector(0));
				double m01 = GetRowVector(0).Dot(other.GetColumnVector(1));
				double m10 = GetRowVector(1).Dot(other.GetColumnVector(0));
				double m11 = GetRowVector(1).Dot(other.GetColumnVector(1));
				return From(m00, m01, m10, m11);
			}

			public override string ToString()
			{
				StringBuilder buffer = new StringBuilder("Matrix:\n");
				for(int i = 0; i < _matrix.Length; i++)
				{
					double[] t = _matrix[i];
					buffer.Append(i).Append(": ");
					for(int j = 0; j < t.Length; j++)
					{
						double u = t[j];
						buffer.Append(u);
						buffer.Append(' ');
					}
					buffer.Append('\n');
				}
				return buffer.ToString();
			}

			internal virtual Matrix GetInverse()
			{
				return Inverse;
			}

			/// <summary>
			/// Compares the rows by value, unlike the reference checks used for directions
			/// elsewhere.
			/// </summary>
			public virtual bool IsSameAs(Matrix result)
			{
				return rows[0].IsEqualTo(result.rows[0])
				       &&
				       rows[1].IsEqualTo(result.rows[1]);
			}
		}

		/// <summary>
		/// 2D vector with y growing downward: North is (0,-1) and South is (0,1).
		/// </summary>
		internal class Vector
		{
			internal static readonly Vector North = new Vector(0, -1);
			internal static readonly Vector East = new Vector(1, 0);
			internal static readonly Vector South = new Vector(0, 1);
			internal static readonly Vector West = new Vector(-1, 0);
			internal static readonly Vector Zero = new Vector(0, 0);
			private readonly double[] _vector;
			/// <summary>
			/// Caches Sum; NaN means the sum has not been computed yet.
			/// </summary>
			private double _value = double.NaN;

			private Vector(double[] vector)
			{
				_vector = vector;
			}

			private Vector(double x, double y) : this(new[] { x, y })
			{
			}

			/// <summary>
			/// Loops over this vector's length, so other needs at least as many components.
			/// </summary>
			internal virtual double Dot(Vector other)
			{
				double result = 0;
				for(int i = 0; i < _vector.Length; i++)
				{
					double value = _vector[i];
					double otherValue = other.GetComponent(i);
					result += value * otherValue;
				}
				return result;
			}

			internal virtual double GetComponent(int index)
			{
				return _vector[index];
			}

			/// <summary>
			/// Row vector times matrix: x = v·column0 and y = v·column1. The result goes through
			/// Create, so unit directions come back as the shared instances.
			/// </summary>
			internal virtual Vector Transform(Matrix m)
			{
				double x = Dot(m.GetColumnVector(0)); // columns[0]
				double y = Dot(m.GetColumnVector(1)); // columns[1]
				return Create(x, y);
			}

			/// <summary>
			/// Compares type and components with ArrayHelper.AreEqual; this does not override
			/// Equals, which stays reference equality.
			/// </summary>
			public virtual bool IsEqualTo(object obj)
			{
				if(this == obj) return true;
				if(obj == null || GetType() != obj.GetType()) return false;
				Vector that = (Vector)obj;
				return ArrayHelper.AreEqual(_vector, that._vector);
			}

			public override string ToString()
			{
				StringBuilder buffer = new StringBuilder("Vector:\n");
				for(int i = 0; i < _vector.Length; i++)
				{
					double t = _vector[i];
					buffer.Append(t).Append(' ');
				}
				if(this == North)
					buffer.Append("\n NORTH");
				if(this == East)
					buffer.Append("\n EAST");
				if(this == South)
					buffer.Append("\n SOUTH");
				if(this == West)
					buffer.Append("\n WEST");
				return buffer.ToString();
			}

			internal virtual Vector Scale(double m)
			{
				double[] scaled = new double[_vector.Length];
				for(int i = 0; i < _vector.Length; i++)
				{
					double t = _vector[i];
					scaled[i] = t * m;
				}
				return FromComponents(scaled);
			}

			/// <summary>
			/// Computed on the first call and cached; the static direction instances are shared, so
			/// their cached sums are shared too.
			/// </summary>
			internal virtual double Sum()
			{
				if(double.IsNaN(_value))
				{
					_value = 0d;
					for(int i = 0; i < _vector.Length; i++)
						_value += _vector[i];
				}
				return _value;
			}

			/// <summary>
			/// Uses reference checks, so only the shared instances that Create returns are
			/// recognised.
			/// </summary>
			internal virtual int GetDirectionIndex()
			{
				if(this == North) return 0;
				if(this == East) return 1;
				if(this == South) return 2;
				if(this == West) return 3;
				throw new ArgumentException("not a direction " + this);
			}

			/// <summary>
			/// Inverse of GetDirectionIndex, using the same 0 to 3 numbering.
			/// </summary>
			internal static Vector FromDirection(int direction)
			{
				switch(direction)
				{
					case 0: return North;
					case 1: return East;
					case 2: return South;
					case 3: return West;
					default:
						throw new ArgumentException("Invalid direction " + direction);
				}
			}

			/// <summary>
			/// Two components go through Create to reuse shared instances; any other length keeps
			/// the caller's array.
			/// </summary>
			internal static Vector FromComponents(double[] vector)
			{
				switch(vector.Length)
				{
					case 2: return Create(vector[0], vector[1]);
					default: return new Vector(vector);
				}
			}

			/// <summary>
			/// Returns the shared instance on an exact match. Because == treats -0.0 as equal to 0,
			/// a product such as -1·0 still matches, which is what makes the reference comparisons
			/// on directions work.
			/// </summary>
			internal static Vector Create(double x, double y)
			{
				if(Zero._vector[0] == x && Zero._vector[1] == y) return Zero;
				if(North._vector[0] == x && North._vector[1] == y) return North;
				if(East._vector[0] == x && East._vector[1] == y) return East;
				if(South._vector[0] == x && South._vector[1] == y) return South;
				if(West._vector[0] == x && West._vector[1] == y) return West;
				return new Vector(x, y);
			}

			internal static Vector FromPoint(Point2D point)
			{
				return Create(point.X, point.Y);
			}
		}
	}
}
