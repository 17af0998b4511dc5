/*
 * Lays out tree subtrees in one fixed model orientation and maps the result to the real
 * orientation through a 2x2 matrix. The matrix is taken from a closed set of eight rotations and
 * flips, and each one has a preset inverse. Subclasses implement placeSubtreeOfNode and
 * getIncomingDirection. The base class translates connector directions, port sides and points
 * between real and model coordinates, using the matrix one way and its inverse the other.
 * placeSubtree and determineChildConnectors fill the shared graph and shape-provider fields only
 * for the length of one call and clear them in finally blocks. NodeLayoutModifier strategies shift
 * a root shape along model x relative to its children's shapes. MatrixVector reuses single
 * instances for the four unit directions and zero, so direction checks can compare references.
 */
using System;
using System.Text;
using System.Collections.Generic;
using zaldaNia.Algorithms;
using zaldaNia.Algorithms.Util;
using zaldaNia.Algorithms.Geometry;
using zaldaNia.Utils;
using zaldaNia.Layout.Tree;
using zaldaNia.Layout;

namespace zaldaNia.Layout.Tree {

	/// Base class for subtree layouters that compute the layout of a subtree for one
	/// direction and turn it into the real direction with a modification matrix
	/// (rotation or mirroring).
	public abstract class ModifiableSubtreeAnchoredAbstractLayouter : AbstractSubtreeLayouter, ISubtreeAnchoredLayouter {

		/// <summary>
		/// Graph under layout; it is set only while placeSubtree or determineChildConnectors runs
		/// and is null otherwise, so helpers that read it work only inside those calls.
		/// </summary>
		[CanBeNull]
		protected LayoutGraph m_graph;
		/// <summary>
		/// Orientation matrix, one of the eight shared Matrix instances; vectors multiplied by it
		/// go from model to real, and multiplied by its inverse go from real to model.
		/// </summary>
		internal readonly Matrix mModificationMatrix;
		/// <summary>
		/// Provider of subtree shapes for the current placeSubtree call; it is cleared in that
		/// call's finally block.
		/// </summary>
		[CanBeNull]
		protected IShapeNodeShapeProvider m_subtreeShapeProvider;
		/// <summary>
		/// Provider of single-node shapes for the current placeSubtree call; it is cleared in that
		/// call's finally block.
		/// </summary>
		[CanBeNull]
		protected IShapeNodeShapeProvider m_shapeNodeShapeProvider;
		/// <summary>
		/// Collects every shape made by getSubtreeShapeForLayoutInFocusCoordinates during one
		/// placeSubtree call; each call starts a new list, and the list is not cleared afterwards.
		/// </summary>
		[CanBeNull]
		protected IList<object> m_directedShapes;
		/// <summary>
		/// Backing flag for PlaceNodesAtBend.
		/// </summary>
		private bool offsetAtEnabledEdge;

		/// <summary>
		/// Lays out the subtree below localRoot in model orientation and returns its shape; the
		/// parent direction passed in has already been translated to model terms.
		/// </summary>
		[NonNull]
		protected abstract ModifiedSubtreeShape placeSubtreeOfNode([NonNull] LNode localRoot, ConnectorDirection parentConnectorDirection);

		/// <summary>
		/// Gives the connector direction, in model terms, at which the child should be entered;
		/// determineChildConnectors translates it to real terms.
		/// </summary>
		protected abstract ConnectorDirection getIncomingDirection([NonNull] LNode child);

		/// <summary>
		/// Backing value for MinDistanceToEdge, 20 by default; the setter keeps it non-negative.
		/// </summary>
		internal double m_offsetAtEdgeMin = 20d;

		/// <summary>
		/// The null check runs before the field is assigned, so every instance holds a usable
		/// matrix.
		/// </summary>
		protected ModifiableSubtreeAnchoredAbstractLayouter([NonNull] Matrix modificationMatrix) {
			if (modificationMatrix == null) {
				throw new ArgumentException("Transformation matrix must not be null!");
			}
			mModificationMatrix = modificationMatrix;
		}

		/// <summary>
		/// Returns no extra subtree processor by default; overrides may supply one.
		/// </summary>
		[CanBeNull]
		public virtual ISubtreeProcessor createProcessor([NonNull] TreeLayouter layouter, [NonNull] LayoutGraph graph, [NonNull] LNode currentRoot) {
			return null;
		}

		/// <summary>
		/// Maps the edge's absolute source point into model coordinates through the inverse matrix;
		/// it needs m_graph, so it is only valid during a layout call.
		/// </summary>
		[NonNull]
		protected virtual PointD getSourcePointAbs([NonNull] zaldaNia.Algorithms.Edge edge) {
			return translatePoint(mModificationMatrix, m_graph.getSourcePointAbs(edge));
		}

		/// <summary>
		/// Builds the per-edge node layout from this layouter's matrix and the current graph.
		/// </summary>
		internal virtual ModifiableSubtreeAnchoredLayout.NodeLayout createNodeLayout(zaldaNia.Algorithms.Edge edge, ModifiedSubtreeShape shape) {
			return new ModifiableSubtreeAnchoredLayout.NodeLayout(mModificationMatrix, m_graph, edge, shape);
		}

		/// <summary>
		/// Pairs the node's own bound shape with the given subtree shape.
		/// </summary>
		internal virtual ModifiableSubtreeAnchoredLayout.SubtreeLayout createSubtreeLayout(LNode node, ModifiedSubtreeShape shape) {
			return new ModifiableSubtreeAnchoredLayout.SubtreeLayout(getBoundShapeForLayoutInFocusCoordinates(node), shape);
		}

		/// <summary>
		/// Wraps the node's own shape in model coordinates; unlike the subtree variant, it does not
		/// add it to m_directedShapes.
		/// </summary>
		[NonNull]
		protected virtual ModifiedSubtreeShape getBoundShapeForLayoutInFocusCoordinates([NonNull] LNode node) {
			return new ModifiedSubtreeShape(mModificationMatrix, (TreeLayouter.SubtreeShape)m_shapeNodeShapeProvider.get(node));
		}

		/// <summary>
		/// Wraps the node's subtree shape in model coordinates and records it, so m_directedShapes
		/// lists the shapes created during this placement.
		/// </summary>
		[NonNull]
		protected virtual ModifiedSubtreeShape getSubtreeShapeForLayoutInFocusCoordinates([NonNull] LNode node) {
			ModifiedSubtreeShape subtreeBox = new ModifiedSubtreeShape(mModificationMatrix, (TreeLayouter.SubtreeShape)m_subtreeShapeProvider.get(node));
			m_directedShapes.Add(subtreeBox);
			return subtreeBox;
		}

		/// <summary>
		/// For each outgoing edge of localRoot, asks the subclass for the child's model direction,
		/// maps it to real terms and stores it in connectorMap.
		/// </summary>
		public virtual void determineChildConnectors([NonNull] LNode localRoot, [NonNull] ConnectorMap connectorMap) {
			// The graph is taken from the node itself because this entry point receives no graph
			// argument, and getIncomingDirection may need it.
			m_graph = (LayoutGraph)localRoot.Graph;
			try {
				for (zaldaNia.Algorithms.Edge edge = localRoot.FirstOutEdge; edge != null; edge = edge.NextOutEdge) {
					LNode node = edge.Target;
					ConnectorDirection childDirection = getIncomingDirection(node);
					// Example: with Rotate90 the model direction North becomes real West, as
					// traced in translateDirectionToReal.
					sbyte realDirection = translateDirectionToReal(childDirection);
					connectorMap.setConnectorDirection(node, realDirection);
				}
			} finally {
				// Clearing here keeps the graph from being held past the call, even when a
				// subclass throws.
				m_graph = null;
			}
		}

		/// <summary>
		/// Takes the source port constraint of the single incoming edge and maps its side into
		/// model terms.
		/// </summary>
		[NonNull]
		protected virtual PortConstraint getParentPortConstraint([NonNull] LNode localRoot) {
			zaldaNia.Algorithms.Edge edge = localRoot.FirstInEdge;
			PortConstraint sourceOffset;
			// A node with no incoming edge (the tree root), or an edge without a source
			// constraint, gets a weak Any constraint, which translatePortConstraint returns
			// unchanged.
			if (edge != null) {
				sourceOffset = PortConstraint.getSourcePortConstraint(m_graph, edge);
				if (sourceOffset == null) {
					sourceOffset = PortConstraint.Create(PortSide.Any, false);
				}
			} else {
				sourceOffset = PortConstraint.Create(PortSide.Any, false);
			}
			return translatePortConstraint(sourceOffset);
		}

		/// <summary>
		/// Only the four concrete sides are mapped; each result is built as a new weak constraint
		/// on the mapped side.
		/// </summary>
		private PortConstraint translatePortConstraint(PortConstraint constraint) {
			MatrixVector modelSide;
			if (constraint.isAtNorth()) {
				modelSide = MatrixVector.North;
			} else if (constraint.isAtEast()) {
				modelSide = MatrixVector.East;
			} else if (constraint.isAtSouth()) {
				modelSide = MatrixVector.South;
			} else if (constraint.isAtWest()) {
				modelSide = MatrixVector.West;
			} else {
				// Constraints that are not on a concrete side, such as Any, need no rotation and
				// are returned as given.
				return constraint;
			}

			// Uses the inverse matrix, the same direction as translateDirectionToModel; Equals
			// below compares references, which works because multiply returns the shared
			// North/East/South/West instances.
			MatrixVector realSide = modelSide.multiply(mModificationMatrix.getInverse());
			if (realSide.Equals(MatrixVector.North))
				return PortConstraint.Create(PortSide.North, false);
			if (realSide.Equals(MatrixVector.East))
				return PortConstraint.Create(PortSide.East, false);
			if (realSide.Equals(MatrixVector.South))
				return PortConstraint.Create(PortSide.South, false);
			if (realSide.Equals(MatrixVector.West))
				return PortConstraint.Create(PortSide.West, false);

			// No side maps outside the four directions because every matrix is a signed
			// permutation.
			throw new System.Exception("Should not reach... " + constraint);
		}

		/// <summary>
		/// Maps a model direction to a real one by multiplying its unit vector by the matrix.
		/// Example with Rotate90 (columns (0,1) and (-1,0)): North (0,-1) gives x = -1, y = 0,
		/// which is West.
		/// </summary>
		protected virtual sbyte translateDirectionToReal(ConnectorDirection direction) {
			MatrixVector modelDirection;
			switch (direction) {
				case ConnectorDirection.South:
					modelDirection = MatrixVector.South;
					break;
				case ConnectorDirection.North:
					modelDirection = MatrixVector.North;
					break;
				case ConnectorDirection.East:
					modelDirection = MatrixVector.East;
					break;
				// Any and None carry no geometry, so they pass through unrotated.
				case ConnectorDirection.Any:
					return (sbyte)ConnectorDirection.Any;
				case ConnectorDirection.West:
					modelDirection = MatrixVector.West;
					break;
				case ConnectorDirection.None:
					return (sbyte)ConnectorDirection.None;
				default:
					throw new System.ArgumentException("Not implemented for " + ((sbyte)direction).ToString());
			}

			// Row vector times matrix; the result is one of the shared direction instances, so the
			// reference checks below match.
			MatrixVector realDirection = modelDirection.multiply(mModificationMatrix);
			if (realDirection.Equals(MatrixVector.North))
				return (sbyte)ConnectorDirection.North;
			if (realDirection.Equals(MatrixVector.East))
				return (sbyte)ConnectorDirection.East;
			if (realDirection.Equals(MatrixVector.South))
				return (sbyte)ConnectorDirection.South;
			if (realDirection.Equals(MatrixVector.West))
				return (sbyte)ConnectorDirection.West;

			throw new System.Exception("Should not reach... " + ((sbyte)direction).ToString());
		}

		/// <summary>
		/// Inverse of translateDirectionToReal. Example with Rotate90, whose inverse is Rotate270:
		/// real West (-1,0) dotted with columns (0,-1) and (1,0) gives (0,-1), which is North
		/// again.
		/// </summary>
		protected virtual sbyte translateDirectionToModel(ConnectorDirection direction) {
			MatrixVector realDirection;
			switch (direction) {
				case ConnectorDirection.South:
					realDirection = MatrixVector.South;
					break;
				case ConnectorDirection.North:
					realDirection = MatrixVector.North;
					break;
				case ConnectorDirection.East:
					realDirection = MatrixVector.East;
					break;
				case ConnectorDirection.Any:
					return (sbyte)ConnectorDirection.Any;
				case ConnectorDirection.West:
					realDirection = MatrixVector.West;
					break;
				case ConnectorDirection.None:
					return (sbyte)ConnectorDirection.None;
				default:
					throw new System.ArgumentException("Not implemented for " + ((sbyte)direction).ToString());
			}

			// Multiplying by the inverse undoes the real-side mapping, so a round trip returns the
			// starting direction.
			MatrixVector modelDirection = realDirection.multiply(mModificationMatrix.getInverse());
			if (modelDirection.Equals(MatrixVector.North))
				return (sbyte)ConnectorDirection.North;
			if (modelDirection.Equals(MatrixVector.East))
				return (sbyte)ConnectorDirection.East;
			if (modelDirection.Equals(MatrixVector.South))
				return (sbyte)ConnectorDirection.South;
			if (modelDirection.Equals(MatrixVector.West))
				return (sbyte)ConnectorDirection.West;

			throw new System.Exception("Should not reach... " + ((sbyte)direction).ToString());
		}

		/// <summary>
		/// Entry point for one subtree. Fields are set before the try so the abstract placement can
		/// read them, and they are cleared in finally whether placement succeeds or throws.
		/// </summary>
		[NonNull]
		public virtual TreeLayouter.SubtreeShape placeSubtree([NonNull] IShapeNodeShapeProvider nodeShapeProvider, [NonNull] IShapeNodeShapeProvider subtreeShapeProvider, [NonNull] LayoutGraph graph, [NonNull] LNode localRoot, ConnectorDirection parentConnectorDirection) {
			m_subtreeShapeProvider = subtreeShapeProvider;
			m_shapeNodeShapeProvider = nodeShapeProvider;
			m_graph = graph;
			try {
				// A new list per call keeps shapes from a previous subtree out of this one.
				m_directedShapes = new ObjectArrayList();
				// The parent's connector direction arrives in real terms and is turned into model
				// terms before the subclass sees it.
				ModifiedSubtreeShape rootShape = placeSubtreeOfNode(localRoot, (ConnectorDirection)translateDirectionToModel(parentConnectorDirection));
				// Finalizes the root shape's coordinates from its latest matrix before its plain
				// shape is returned to the caller.
				rootShape.calculateCoordinatesFromLastMatrix();
				return rootShape.getShape();
			} finally {
				// m_directedShapes is not reset here, so it still holds the last call's shapes
				// afterwards.
				m_subtreeShapeProvider = null;
				m_shapeNodeShapeProvider = null;
				m_graph = null;
			}
		}

		[NonNull]
		public virtual Matrix ModificationMatrix {
			get { return mModificationMatrix; }
		}

		/// <summary>
		/// Chooses the coordinate comparer from the matrix. A zero top-left entry means the matrix
		/// swaps axes (the 90 and 270 rotations and both diagonal flips), and a negative column sum
		/// reverses the order.
		/// </summary>
		[CanBeNull]
		public virtual IComparer<object> getComparer() {
			NodeComparers.CoordinateComparer comparer;
			// Example: Rotate90 has m00 = 0 and column 1 = (-1,0) with sum -1, so it gets
			// comparer(true) with direction -1.
			if (mModificationMatrix.get(0, 0) == 0d) {
				comparer = new NodeComparers.CoordinateComparer(true);
				if (mModificationMatrix.getColumn(1).sum() < 0d) {
					comparer.setDirection(-1);
				}
			} else {
				// Example: FlipV has m00 = -1 and column 0 = (-1,0), so it gets comparer(false)
				// reversed; Default keeps the comparer's own direction.
				comparer = new NodeComparers.CoordinateComparer(false);
				if (mModificationMatrix.getColumn(0).sum() < 0d) {
					comparer.setDirection(-1);
				}
			}
			return comparer;
		}

		/// <summary>
		/// Converts a real-world point to model coordinates with the inverse matrix; null in gives
		/// null out.
		/// </summary>
		[CanBeNull]
		public static PointD translatePoint([NonNull] Matrix modificationMatrix, [CanBeNull] PointD realWorldPoint) {
			if (realWorldPoint == null) {
				return null;
			}
			// Example: with Rotate90 the inverse is Rotate270, so (10,5) becomes (-5,10).
			MatrixVector matrixVector = MatrixVector.create(realWorldPoint.X, realWorldPoint.Y).multiply(modificationMatrix.getInverse());
			return new PointD(matrixVector.get(0), matrixVector.get(1));
		}

		/// <summary>
		/// Minimum distance kept to an edge; negative values are rejected and zero is allowed.
		/// </summary>
		public virtual double MinDistanceToEdge {
			get { return m_offsetAtEdgeMin; }
			set {
				if (value < 0d) {
					throw new ArgumentException();
				}
				m_offsetAtEdgeMin = value;
			}
		}

		/// <summary>
		/// Stores the flag only; other members read it through offsetAtEnabledEdge.
		/// </summary>
		public virtual bool PlaceNodesAtBend {
			get { return offsetAtEnabledEdge; }
			set { offsetAtEnabledEdge = value; }
		}

		/// <summary>
		/// Returns the same comparer as getComparer.
		/// </summary>
		[NonNull]
		public virtual IComparer<object> getDirectedComparer() {
			return getComparer();
		}

		/// Places the root of a subtree relative to the shapes of its children.
		public abstract class NodeLayoutModifier {
			/// <summary>
			/// Subclasses move rootShape along model x relative to the children's shapes;
			/// shapeBounds is the box computed by calculateBounds.
			/// </summary>
			protected abstract void modifyRootShapeMatrix([NonNull] ModifiedSubtreeShape rootShape, [NonNull] IList<object> shapes, [NonNull] RectD shapeBounds, double minNodeDist);

			/// <summary>
			/// Unions the getBounds() extents of the shapes. With an empty list the min and max
			/// sentinels are never replaced, so the result is not a real rectangle.
			/// </summary>
			private static RectD getBoundsForShapeList(IList<object> shapes) {
				double minX = double.MaxValue;
				double maxX = double.MinValue;
				double minY = double.MaxValue;
				double maxY = double.MinValue;
				IObjectIterator it = IteratorUtil.iterate<object>(shapes);
				while (it.hasNext()) {
					TreeLayouter.SubtreeShape.ShapeBounds coordinates = ((ModifiedSubtreeShape)it.next()).getBounds();
					minX = Math.Min(minX, coordinates.getMinX());
					maxX = Math.Max(maxX, coordinates.getMaxX());
					minY = Math.Min(minY, coordinates.getMinY());
					maxY = Math.Max(maxY, coordinates.getMaxY());
				}
				return new RectD(minX, minY, maxX - minX, maxY - minY);
			}

			/// <summary>
			/// Places the root with the bounds of the children's shapes.
			/// </summary>
			internal void modifyShapes(ModifiedSubtreeShape rootShape, IList<object> shapes, double minNodeDist) {
				modifyRootShapeMatrix(rootShape, shapes, calculateBounds(shapes), minNodeDist);
			}

			/// <summary>
			/// After the normal placement it can also slide the root onto a child's edge; Leading
			/// and Trailing are skipped because they put the root beside the children rather than
			/// over them.
			/// </summary>
			internal void modifyShapes(ModifiedSubtreeShape rootShape, IList<object> shapes, double minNodeDist, bool offsetAtEdge, LayoutGraph graph) {
				modifyRootShapeMatrix(rootShape, shapes, calculateBounds(shapes), minNodeDist);
				if (offsetAtEdge) {
					if (this != Leading && this != Trailing) {
						moveRootAlongChildrenEdge(rootShape, shapes, graph);
					}
				}
			}

			/// <summary>
			/// Picks one child and moves the root by the x gap between that child's incoming-edge
			/// source point and the child's connector, both in model coordinates.
			/// </summary>
			private void moveRootAlongChildrenEdge(ModifiedSubtreeShape root, IList<object> shapes, LayoutGraph graph) {
				// Refreshes coordinates first so the connector and edge positions match the move
				// just made by modifyRootShapeMatrix.
				root.calculateCoordinatesFromLastMatrix();
				LNode rootNode = root.getShape().getNode();
				ModifiedSubtreeShape childShape = null;

				// Left and Right use the first or last shape, so the list must not be empty.
				if (this == Left) {
					childShape = (ModifiedSubtreeShape)shapes[0];
				} else if (this == Right) {
					childShape = (ModifiedSubtreeShape)shapes[shapes.Count - 1];
				} else if (this == Median) {
					// The parity comes from the node's out-degree, while the index comes from
					// shapes.Count. Example: 3 shapes gives index 1.
					if (rootNode.OutDegree() % 2 == 1) {
						childShape = (ModifiedSubtreeShape)shapes[NumberUtil.toInt(Math.Floor(shapes.Count / 2d))];
					} else {
						// Example: 4 shapes compares indexes 1 and 2 and keeps the one whose edge
						// starts nearer its connector; on a tie the right one wins because the
						// test is strict.
						int middle = NumberUtil.toInt(Math.Floor(shapes.Count / 2d)) - 1;
						ModifiedSubtreeShape left = (ModifiedSubtreeShape)shapes[middle];
						ModifiedSubtreeShape right = (ModifiedSubtreeShape)shapes[middle + 1];

						double edgeLeftX = translatePoint(root.getModificationMatrix(), graph.getSourcePointAbs(left.getShape().getNode().FirstInEdge)).x;
						double distLeft = Math.Abs(left.getConnectorX() - edgeLeftX);
						double edgeRightX = translatePoint(root.getModificationMatrix(), graph.getSourcePointAbs(right.getShape().getNode().FirstInEdge)).x;
						double distRight = Math.Abs(right.getConnectorX() - edgeRightX);
						childShape = distLeft < distRight ? left : right;
					}
				} else {
					//search for the child whose incoming edge starts nearest to its own connector
					double closestDistance = double.MaxValue;
					IObjectIterator shapesIterator = IteratorUtil.iterate<object>(shapes);
					while (shapesIterator.hasNext()) {
						ModifiedSubtreeShape ls = (ModifiedSubtreeShape)shapesIterator.next();
						double edgeX = translatePoint(root.getModificationMatrix(), graph.getSourcePointAbs(ls.getShape().getNode().FirstInEdge)).x;
						double distance = ls.getConnectorX() - edgeX;
						if (Math.Abs(distance) < closestDistance) {
							closestDistance = Math.Abs(distance);
							childShape = ls;
						}
					}
				}

				// childShape stays null only when no shape was examined, so nothing moves.
				if (childShape != null) {
					LNode child = childShape.getShape().getNode();
					// Example: edge source x = 40 and child connector x = 55 move the root by +15.
					root.move(-translatePoint(root.getModificationMatrix(), graph.getSourcePointAbs(child.FirstInEdge)).x + childShape.getConnectorX());
				}
			}

			/// <summary>
			/// Grows one box over every shape's min and max values, starting from a MaxValue
			/// sentinel with zero size. An empty list returns that sentinel.
			/// </summary>
			[NonNull]
			protected static RectD calculateBounds([NonNull] IList<object> shapes) {
				// Width and height stay relative to x and y, so when the left or top edge moves,
				// the size must grow to keep the far edge fixed.
				RectD result = new RectD(double.MaxValue, double.MaxValue, 0d, 0d);
				IObjectIterator it = IteratorUtil.iterate<object>(shapes);
				while (it.hasNext()) {
					ModifiedSubtreeShape shape = (ModifiedSubtreeShape)it.next();
					double x = shape.getMinX();
					if (x < result.x) {
						// Example: the first shape spans 10..30 (x = 10, width 20); a second
						// spanning 0..20 moves x to 0 and width to 30, and its max of 20 leaves
						// width alone.
						if (result.x != double.MaxValue) {
							result.width += result.x - x;
						}
						result.x = x;
					}
					double y = shape.getMinY();
					if (y < result.y) {
						if (result.y != double.MaxValue) {
							result.height += result.y - y;
						}
						result.y = y;
					}
					double mx = shape.getMaxX();
					// Extends the far edge only when this shape reaches past it.
					if (mx > result.x + result.width) {
						result.width = mx - result.x;
					}
					double my = shape.getMaxY();
					if (my > result.y + result.height) {
						result.height = my - result.y;
					}
				}
				return result;
			}

			protected NodeLayoutModifier() {
			}

			/// <summary>
			/// Shared stateless instances; code elsewhere compares against them by reference, as in
			/// modifyShapes.
			/// </summary>
			[NonNull]
			public static readonly NodeLayoutModifier Center = new DirectedCenterModifier();
			[NonNull]
			public static readonly NodeLayoutModifier Median = new MedianModifier();
			[NonNull]
			public static readonly NodeLayoutModifier Leading = new LeadingModifier();
			[NonNull]
			public static readonly NodeLayoutModifier Trailing = new TrailingModifier();
			[NonNull]
			public static readonly NodeLayoutModifier Left = new LeftModifier();
			[NonNull]
			public static readonly NodeLayoutModifier Right = new RightModifier();
			[NonNull]
			public static readonly NodeLayoutModifier CenterOverChildren = new CenterOverChildrenModifier();
			[NonNull]
			internal static readonly NodeLayoutModifier CriticalEdge = new CriticalEdgeOrientedModifier();
			/// <summary>
			/// Lists Center, CenterOverChildren, Leading, Left, Right and Trailing; Median and
			/// CriticalEdge are not included.
			/// </summary>
			[NonNull]
			public static readonly NodeLayoutModifier[] All = new NodeLayoutModifier[] { Center, CenterOverChildren, Leading, Left, Right, Trailing };

			///
			/// This placer will put the shape in the center of all its children shapes.
			///
			private sealed class DirectedCenterModifier : NodeLayoutModifier {
				public DirectedCenterModifier() {
				}
				/// <summary>
				/// Moves the root so its center matches the center of the children's union.
				/// Example: root 0..20 and children 50..150 move the root by 90.
				/// </summary>
				protected override void modifyRootShapeMatrix(ModifiedSubtreeShape rootShape, IList<object> shapes, RectD shapeBounds, double minNodeDist) {
					RectD childBounds = getBoundsForShapeList(shapes);
					TreeLayouter.SubtreeShape.ShapeBounds rb = rootShape.getBounds();
					rootShape.move(-(rb.getMinX() + rb.getMaxX()) * 0.5 + childBounds.CenterX);
				}
				public override string ToString() {
					return "CENTER";
				}
			}

			///
			/// This placer will put the shape over the median of all its children shapes.
			///
			private sealed class MedianModifier : NodeLayoutModifier {
				public MedianModifier() {
				}
				/// <summary>
				/// Aligns the root's connector with the median connector of the shapes, in list
				/// order.
				/// </summary>
				protected override void modifyRootShapeMatrix(ModifiedSubtreeShape rootShape, IList<object> shapes, RectD shapeBounds, double minNodeDist) {
					double x;
					// With an even count the two middle connectors are averaged. Example: 4 shapes
					// with connectors 30 and 70 at indexes 1 and 2 give 50.
					if (shapes.Count % 2 == 0) {
						ModifiedSubtreeShape upper = (ModifiedSubtreeShape)shapes[shapes.Count / 2];
						ModifiedSubtreeShape lower = (ModifiedSubtreeShape)shapes[shapes.Count / 2 - 1];
						x = (upper.getConnectorX() + lower.getConnectorX()) / 2d;
					} else {
						x = ((ModifiedSubtreeShape)shapes[shapes.Count / 2]).getConnectorX();
					}
					TreeLayouter.SubtreeShape.ShapeBounds rb = rootShape.getBounds();
					rootShape.move(-rb.getConnectorX() + x);
				}
				public override string ToString() {
					return "MEDIAN";
				}
			}

			///
			/// This placer will put the shape before all its children shapes.
			///
			private sealed class LeadingModifier : NodeLayoutModifier {
				public LeadingModifier() {
				}
				/// <summary>
				/// Puts the root's right edge minNodeDist before the children's left edge.
				/// </summary>
				protected override void modifyRootShapeMatrix(ModifiedSubtreeShape rootShape, IList<object> shapes, RectD shapeBounds, double minNodeDist) {
					TreeLayouter.SubtreeShape.ShapeBounds rb = rootShape.getBounds();
					RectD childBounds = getBoundsForShapeList(shapes);
					// Example: children start at 100, root width 20, distance 10, so the root's
					// min x becomes 70 and its right edge 90.
					rootShape.move(-rb.getMinX() + childBounds.getMinX() - rb.getWidth() - minNodeDist);
				}
				public override string ToString() {
					return "LEADING";
				}
			}

			///
			/// This placer will put the shape after all its children shapes.
			///
			private sealed class TrailingModifier : NodeLayoutModifier {
				public TrailingModifier() {
				}
				/// <summary>
				/// Puts the root's left edge minNodeDist after the children's right edge. Example:
				/// children end at 200, distance 10, so the root starts at 210.
				/// </summary>
				protected override void modifyRootShapeMatrix(ModifiedSubtreeShape rootShape, IList<object> shapes, RectD shapeBounds, double minNodeDist) {
					TreeLayouter.SubtreeShape.ShapeBounds rb = rootShape.getBounds();
					RectD childBounds = getBoundsForShapeList(shapes);
					rootShape.move(-rb.getMinX() + (childBounds.getMaxX() + minNodeDist));
				}
				public override string ToString() {
					return "TRAILING";
				}
			}

			///
			/// This placer will align the shape with the left border of its children shapes.
			///
			private sealed class LeftModifier : NodeLayoutModifier {
				public LeftModifier() {
				}
				/// <summary>
				/// Lines up the root's left edge with the children's left edge.
				/// </summary>
				protected override void modifyRootShapeMatrix(ModifiedSubtreeShape rootShape, IList<object> shapes, RectD shapeBounds, double minNodeDist) {
					TreeLayouter.SubtreeShape.ShapeBounds rb = rootShape.getBounds();
					RectD childBounds = getBoundsForShapeList(shapes);
					rootShape.move(-rb.getMinX() + childBounds.getMinX());
				}
				public override string ToString() {
					return "LEFT";
				}
			}

			///
			/// This placer will align the shape with the right border of its children shapes.
			///
			private sealed class RightModifier : NodeLayoutModifier {
				public RightModifier() {
				}
				/// <summary>
				/// Lines up the root's right edge with the children's right edge by putting its
				/// left edge one root width before it.
				/// </summary>
				protected override void modifyRootShapeMatrix(ModifiedSubtreeShape rootShape, IList<object> shapes, RectD shapeBounds, double minNodeDist) {
					TreeLayouter.SubtreeShape.ShapeBounds rb = rootShape.getBounds();
					RectD childBounds = getBoundsForShapeList(shapes);
					rootShape.move(-rb.getMinX() + childBounds.getMaxX() - rb.getWidth());
				}
				public override string ToString() {
					return "RIGHT";
				}
			}

			///
			/// This placer centers the root node over the span of the nodes of its direct children.
			///
			private sealed class CenterOverChildrenModifier : NodeLayoutModifier {
				public CenterOverChildrenModifier() {
				}
				/// <summary>
				/// Centers the root's bounds over the x span of the direct children's own node
				/// layouts, not their whole subtrees, read from the graph in model coordinates.
				/// </summary>
				protected override void modifyRootShapeMatrix(ModifiedSubtreeShape root, IList<object> shapes, RectD shapeBounds, double minNodeDist) {
					Matrix m = root.getModificationMatrix();
					LNode rootNode = root.getShape().getNode();
					IGraphLayout graph = (IGraphLayout)rootNode.Graph;
					TreeLayouter.SubtreeShape.ShapeBounds bounds = root.getBounds();
					double minX = double.MaxValue;
					double maxX = double.MinValue;
					for (zaldaNia.Algorithms.Edge edge = rootNode.FirstOutEdge; edge != null; edge = edge.NextOutEdge) {
						LNode childNode = edge.Target;
						// The inverse matrix maps each child's real layout into model coordinates,
						// the same direction as translatePoint.
						TransformedNodeLayout childLayout = new TransformedNodeLayout(m.inverse, graph.getLayout(childNode));
						double childX = childLayout.getX();
						double childWidth = childLayout.getWidth();
						if (childX < minX) {
							minX = childX;
						}
						if (childX + childWidth > maxX) {
							maxX = childX + childWidth;
						}
					}

					double width = bounds.getWidth();
					// Left edge that centers the root. Example: children span 40..160 and the root
					// is 30 wide, so cx = 100 - 15 = 85.
					double cx = (minX + maxX) * 0.5 - width * 0.5;
					root.move(-bounds.getMinX() + cx);
				}
				public override string ToString() {
					return "CENTER_OVER_CHILDREN";
				}
			}

			///
			/// This placer aligns the root with the child at the end of its critical edge.
			///
			private sealed class CriticalEdgeOrientedModifier : NodeLayoutModifier {
				public CriticalEdgeOrientedModifier() {
				}
				/// <summary>
				/// Moves the root so its node center in model x matches the center of the child
				/// reached by the critical edge, using layouts mapped by the inverse matrix.
				/// </summary>
				protected override void modifyRootShapeMatrix(ModifiedSubtreeShape root, IList<object> shapes, RectD shapeBounds, double minNodeDist) {
					LNode rootNode = root.getShape().getNode();
					LNode criticalChild = TreeLayouter.getCriticalEdge(rootNode, (LayoutGraph)rootNode.Graph).Target;
					Matrix m = root.getModificationMatrix().inverse;
					IGraphLayout graph = (IGraphLayout)rootNode.Graph;
					TransformedNodeLayout rootTP = new TransformedNodeLayout(m, graph.getLayout(rootNode));
					TransformedNodeLayout childTP = new TransformedNodeLayout(m, graph.getLayout(criticalChild));
					root.move(-rootTP.getCenterX() + childTP.getCenterX());
				}
				public override string ToString() {
					return "CRITICAL_EDGE";
				}
			}
		}

		/// <summary>
		/// A 2x2 orientation matrix. Only the eight static instances exist, and multiply returns
		/// one of them, so instances can be compared by reference.
		/// </summary>
		public class Matrix {
			[NonNull]
			public static readonly Matrix Default;
			[NonNull]
			public static readonly Matrix Rotate90;
			[NonNull]
			public static readonly Matrix Rotate180;
			[NonNull]
			public static readonly Matrix Rotate270;
			[NonNull]
			public static readonly Matrix FlipH;
			[NonNull]
			public static readonly Matrix FlipV;
			[NonNull]
			public static readonly Matrix FlipDiagTLBR;
			[NonNull]
			public static readonly Matrix FlipDiagBLTR;
			/// <summary>
			/// Read-only list of the eight matrices, searched by findMatrix.
			/// </summary>
			internal static readonly IList<object> allMatrices;
			private readonly double[][] values;
			/// <summary>
			/// Set once in the static constructor, because each inverse is another instance that
			/// must exist first.
			/// </summary>
			internal Matrix inverse;
			private MatrixVector[] columns;
			private MatrixVector[] rows;

			/// <summary>
			/// Matches by exact equality; the entries are only 0, 1 and -1, so products are exact
			/// and the comparison is reliable.
			/// </summary>
			private static Matrix findMatrix(double m00, double m01, double m10, double m11) {
				for (int i = 0; i < allMatrices.Count; i++) {
					Matrix matrix = (Matrix)allMatrices[i];
					// Compares all four entries of each stored matrix in turn.
					if (matrix.get(0, 0) == m00 && matrix.get(0, 1) == m01 && matrix.get(1, 0) == m10 && matrix.get(1, 1) == m11) {
						return matrix;
					}
				}
				throw new ArgumentException("No matrix found for the values " + m00 + " " + m01 + " " + m10 + " " + m11);
			}

			/// <summary>
			/// The eight matrices are all the 2x2 signed permutation matrices, the symmetries of
			/// the square, so any product of two of them is again one of them.
			/// </summary>
			static Matrix() {
				Default = new Matrix(1d, 0d, 0d, 1d);
				Rotate90 = new Matrix(0d, -1d, 1d, 0d);
				Rotate180 = new Matrix(-1d, 0d, 0d, -1d);
				Rotate270 = new Matrix(0d, 1d, -1d, 0d);
				FlipH = new Matrix(1d, 0d, 0d, -1d);
				FlipV = new Matrix(-1d, 0d, 0d, 1d);
				FlipDiagTLBR = new Matrix(0d, -1d, -1d, 0d);
				FlipDiagBLTR = new Matrix(0d, 1d, 1d, 0d);

				IList<object> list = new ObjectArrayList(10);
				list.Add(Default);
				list.Add(Rotate90);
				list.Add(Rotate180);
				list.Add(Rotate270);
				list.Add(FlipH);
				list.Add(FlipV);
				list.Add(FlipDiagTLBR);
				list.Add(FlipDiagBLTR);
				allMatrices = CollectionUtil.unmodifiableList(list);

				// The rotations by 90 and 270 are each other's inverse; the other six matrices are
				// their own inverse because they are symmetric.
				Default.inverse = Default;
				Rotate90.inverse = Rotate270;
				Rotate270.inverse = Rotate90;
				Rotate180.inverse = Rotate180;
				FlipH.inverse = FlipH;
				FlipV.inverse = FlipV;
				FlipDiagTLBR.inverse = FlipDiagTLBR;
				FlipDiagBLTR.inverse = FlipDiagBLTR;
			}

			/// <summary>
			/// Rows and columns are cached as vectors so that multiply and vector products need no
			/// new allocations.
			/// </summary>
			internal Matrix(double a, double b, double c, double d) {
				values = new double[][] { new double[2], new double[2] };
				values[0][0] = a;
				values[0][1] = b;
				values[1][0] = c;
				values[1][1] = d;

				// Column j holds entries (0,j) and (1,j), which is what a row vector is dotted
				// with in MatrixVector.multiply.
				columns = new MatrixVector[] {
					MatrixVector.create(new double[] { values[0][0], values[1][0] }),
					MatrixVector.create(new double[] { values[0][1], values[1][1] })
				};

				rows = new MatrixVector[] {
					MatrixVector.create(values[0]),
					MatrixVector.create(values[1])
				};
			}

			internal virtual double get(int row, int column) {
				return values[row][column];
			}

			internal virtual MatrixVector getRow(int row) {
				return rows[row];
			}

			internal virtual MatrixVector getColumn(int column) {
				return columns[column];
			}

			/// <summary>
			/// Standard product, this times other; the result is looked up, not built, so it is a
			/// shared instance.
			/// </summary>
			[NonNull]
			public virtual Matrix multiply([NonNull] Matrix other) {
				double a = getRow(0).dot(other.getColumn(0));
				double b = getRow(0).dot(other.getColumn(1));
				double c = getRow(1).dot(other.getColumn(0));
				double d = getRow(1).dot(other.getColumn(1));
				// Throws only for entries outside the eight known matrices, which products of
				// known matrices cannot produce.
				return findMatrix(a, b, c, d);
			}

			public override string ToString() {
				StringBuilder sb = new StringBuilder("Matrix:\n");
				for (int i = 0; i < values.Length; i++) {
					double[] row = values[i];
					sb.Append(i).Append(": ");
					for (int j = 0; j < row.Length; j++) {
						double value = row[j];
						sb.Append(value);
						sb.Append(' ');
					}
					sb.Append('\n');
				}
				return sb.ToString();
			}

			/// <summary>
			/// Returns the preset inverse; nothing is computed.
			/// </summary>
			internal virtual Matrix getInverse() {
				return inverse;
			}

			/// <summary>
			/// Compares entries row by row through MatrixVector.isEqual rather than by reference.
			/// </summary>
			public virtual bool isEqual([NonNull] Matrix other) {
				return rows[0].isEqual(other.rows[0]) && rows[1].isEqual(other.rows[1]);
			}
		}

		/// <summary>
		/// Row vector of doubles. Two-element vectors equal to zero or to a unit direction come
		/// back as shared instances from create, so comparing with == or Equals works.
		/// </summary>
		internal class MatrixVector {
			private readonly double[] values;
			/// <summary>
			/// NaN marks "not computed yet" for sum.
			/// </summary>
			private double cachedSum = double.NaN;

			private MatrixVector(double[] c) {
				values = c;
			}

			private MatrixVector(double c, double d) : this(new double[] { c, d }) {
			}

			/// <summary>
			/// Walks this vector's length; the other vector must have at least as many entries.
			/// </summary>
			internal virtual double dot([NonNull] MatrixVector other) {
				double value = 0d;
				for (int i = 0; i < values.Length; i++) {
					double v1 = values[i];
					double v2 = other.get(i);
					value += v1 * v2;
				}
				return value;
			}

			internal virtual double get(int index) {
				return values[index];
			}

			/// <summary>
			/// Row vector times matrix, the product direction translation relies on; create returns
			/// the shared instance when the result is a direction.
			/// </summary>
			internal virtual MatrixVector multiply([NonNull] Matrix matrix) {
				double x = dot(matrix.getColumn(0));
				double y = dot(matrix.getColumn(1));
				return create(x, y);
			}

			/// <summary>
			/// Compares values only when both vectors are the same runtime type.
			/// </summary>
			public virtual bool isEqual(object other) {
				if (this == other)
					return true;
				if (other == null || GetType() != other.GetType())
					return false;

				return ArrayUtil.areEqual(values, ((MatrixVector)other).values);
			}

			public override string ToString() {
				StringBuilder sb = new StringBuilder("Vector:\n");
				for (int i = 0; i < values.Length; i++) {
					double v = values[i];
					sb.Append(v).Append(' ');
				}

				// Adds the direction name only for the shared instances, which create returns for
				// matching values.
				if (this == North) {
					sb.Append("\n NORTH");
				}
				if (this == East) {
					sb.Append("\n EAST");
				}
				if (this == South) {
					sb.Append("\n SOUTH");
				}
				if (this == West) {
					sb.Append("\n WEST");
				}

				return sb.ToString();
			}

			/// <summary>
			/// Result goes through create, so a scaled vector that lands on a direction becomes the
			/// shared instance.
			/// </summary>
			internal virtual MatrixVector scale(double factor) {
				double[] results = new double[values.Length];
				for (int i = 0; i < values.Length; i++) {
					double v = values[i];
					results[i] = v * factor;
				}
				return create(results);
			}

			/// <summary>
			/// Computed once and cached; the values never change after construction.
			/// </summary>
			internal virtual double sum() {
				if (double.IsNaN(cachedSum)) {
					cachedSum = 0d;
					for (int i = 0; i < values.Length; i++) {
						cachedSum += values[i];
					}
				}
				return cachedSum;
			}

			/// <summary>
			/// Numbers the directions clockwise starting at North; only the shared instances match.
			/// </summary>
			internal virtual int toDirectionIndex() {
				if (this == North) {
					return 0;
				}
				if (this == East) {
					return 1;
				}
				if (this == South) {
					return 2;
				}
				if (this == West) {
					return 3;
				}

				throw new ArgumentException("not a direction " + this);
			}

			/// <summary>
			/// Inverse of toDirectionIndex for indexes 0 to 3.
			/// </summary>
			internal static MatrixVector fromDirectionIndex(int index) {
				if (index == 0) {
					return North;
				}
				if (index == 1) {
					return East;
				}
				if (index == 2) {
					return South;
				}
				if (index == 3) {
					return West;
				}

				throw new ArgumentException("Invalid direction " + index);
			}

			/// <summary>
			/// Two-element arrays go through the interning path. Any other length keeps the array
			/// itself, without a copy.
			/// </summary>
			internal static MatrixVector create(double[] values) {
				if (values.Length == 2) {
					return create(values[0], values[1]);
				}
				return new MatrixVector(values);
			}

			/// <summary>
			/// Returns a shared instance when the coordinates exactly match zero or a unit
			/// direction.
			/// </summary>
			internal static MatrixVector create(double x, double y) {
				if (Zero.values[0] == x && Zero.values[1] == y) {
					return Zero;
				}
				if (North.values[0] == x && North.values[1] == y) {
					return North;
				}
				if (East.values[0] == x && East.values[1] == y) {
					return East;
				}
				if (South.values[0] == x && South.values[1] == y) {
					return South;
				}
				if (West.values[0] == x && West.values[1] == y) {
					return West;
				}
				return new MatrixVector(x, y);
			}

			internal static MatrixVector create(PointD point) {
				return create(point.X, point.Y);
			}

			/// <summary>
			/// North is negative y, so y grows downward; these are built with the constructor
			/// directly, so create is not used before they exist.
			/// </summary>
			internal static readonly MatrixVector North = new MatrixVector(0d, -1d);
			internal static readonly MatrixVector East = new MatrixVector(1d, 0d);
			internal static readonly MatrixVector South = new MatrixVector(0d, 1d);
			internal static readonly MatrixVector West = new MatrixVector(-1d, 0d);
			internal static readonly MatrixVector Zero = new MatrixVector(0d, 0d);
		}
	}

}
