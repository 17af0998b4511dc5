/*
 * Holds a subtree shape together with a working copy of it, made through the inverse of a
 * modification matrix, so that placement code can measure, move and merge borders in one fixed
 * coordinate space. Every query, move and border edit acts on the working copy. The original shape
 * changes only when ApplyModification maps the copy back through the matrix, and AddChild does
 * this for both parent and child after merging the child's border lines into the parent. Placement
 * methods measure the distance between one of the four border lines and a given border, then move
 * the copy by that amount less a spacing.
 */
using System;
using zaldaNia.jalsaTro.Algorithms.Geometry;
using zaldaNia.jalsaTro.Util;
using zaldaNia.jalsaTro.Util.Geom;
using Matrix = zaldaNia.jalsaTro.Layout.Tree.NodePlacerBase.Matrix;
using Vector = zaldaNia.jalsaTro.Layout.Tree.NodePlacerBase.Vector;

namespace zaldaNia.jalsaTro.Layout.Tree
{
    /// <summary>
    /// Wraps a subtree shape and works on a copy of it in a transformed coordinate space.
    /// </summary>
    public class TransformableShape 
    {
        /// <summary>
        /// The caller's shape. It is written only by ApplyModification and is returned unchanged by
        /// GetOriginalShape.
        /// </summary>
        private GenericTreeLayouter.SubtreeShape shape;

        /// <summary>
        /// Maps the working space back to the original one. Its inverse was used to build
        /// nodeShape, so transforming the copy with this matrix undoes that step.
        /// </summary>
        private Matrix modificationMatrix;
        /// <summary>
        /// Working copy in the transformed space. Moves and border merges change only this copy
        /// until ApplyModification runs.
        /// </summary>
        private GenericTreeLayouter.SubtreeShape nodeShape;

        /// <summary>
        /// Leaves shape, modificationMatrix and nodeShape null.
        /// </summary>
        protected TransformableShape() {
        }

        /// <summary>
        /// Both arguments are required, and a null for either throws ArgumentNullException before
        /// any field is set.
        /// </summary>
        internal TransformableShape(Matrix modificationMatrix, GenericTreeLayouter.SubtreeShape originalShape)
        {
            if(originalShape==null)
                throw new ArgumentNullException("originalShape was null");
            if(modificationMatrix==null) 
                throw new ArgumentNullException("modificationMatrix was null");
           
            shape = originalShape;
            this.modificationMatrix = modificationMatrix;
            // Built with the inverse matrix so that ApplyModification, which uses the matrix
            // itself, maps the copy back into the original space.
            this.nodeShape = originalShape.CreateTransformedCopy(modificationMatrix.GetInverse());
        }

        /// <summary>
        /// Adds a bend point to the working copy only. UpdateShape folds such points into the
        /// border lines.
        /// </summary>
        internal virtual void SetLocation(double x, double y) {
            nodeShape.AddBendPoint(x, y);
        }

        internal virtual void SetCorners(double x1, double y1, double x2, double y2) {
            nodeShape.AddSegmentBorders(x1, y1, x2, y2);
        }

        internal virtual void SetFrame(double x, double y, double width, double height) {
            nodeShape.AddRectangleBorders(x, y, width, height);
        }

        /// <summary>
        /// Index order, as GetBorderLine(Vector) uses it: 0 north, 1 east, 2 south, 3 for any other
        /// direction.
        /// </summary>
        internal virtual PiecewiseLinearFunction GetBorderLine(int index) {
            return nodeShape.GetBorderLine(index);
        }

        internal virtual RectangleBase GetBounds() {
            return nodeShape.Bounds;
        }
       
        internal virtual double GetConnectorX() {
            return nodeShape.ConnectorX;
        }

        internal virtual double GetConnectorY() {
            return nodeShape.ConnectorY;
        }

        internal virtual double GetMaxY() {
            return nodeShape.MaxY;
        }

        internal virtual double GetCenterX() {
            // Midpoint of the horizontal extent. For example, MinX 10 and MaxX 30 give 20.
            return (nodeShape.MaxX + nodeShape.MinX) * 0.5;
        }

        internal virtual double GetCenterY() {
            return (nodeShape.MaxY + nodeShape.MinY) * 0.5;
        }

        internal virtual double GetMaxX() {
            return nodeShape.MaxX;
        }

        internal virtual double GetMinX() {
            return nodeShape.MinX;
        }

        internal virtual double GetMinY()
        {
            return nodeShape.MinY;
        }

        internal virtual double GetOriginX()
        {
            return nodeShape.OriginX;
        }

        internal virtual double GetOriginY()
        {
            return nodeShape.OriginY;
        }

        /// <summary>
        /// Calls AddBendsToBorders on the working copy, so bend points added through SetLocation
        /// become part of the border lines.
        /// </summary>
        internal virtual void UpdateShape() {
            nodeShape.AddBendsToBorders();
        }

        /// <summary>
        /// Pushes the right edge outward by extend. For example, MaxX 30 with extend 5 gives 35.
        /// </summary>
        internal virtual double GetMaxX(double extend)
        {
            return GetMaxX() + extend;
        }

        internal virtual double GetMaxY(double extend)
        {
            return GetMaxY() + extend;
        }

        /// <summary>
        /// Pushes the left edge outward by subtracting. For example, MinX 10 with extend 5 gives 5.
        /// </summary>
        internal virtual double GetMinX(double extend)
        {
            return GetMinX() - extend;
        }

        internal virtual double GetMinY(double extend)
        {
            return GetMinY() - extend;
        }

        /// <summary>
        /// Merges the child's working border lines into this copy first. Both shapes are then
        /// written back into their original spaces, each through its own matrix.
        /// </summary>
        internal virtual void AddChild(TransformableShape childShape)
        {
            nodeShape.CopyBorderLinesFrom(childShape.nodeShape);
            ApplyModification();
            childShape.ApplyModification();
        }

        internal virtual void MoveRight(double amount)
        {
            MoveHorizontally(amount);
        }

        /// <summary>
        /// Up means decreasing y here, so MoveUp(5) becomes Move(0, -5).
        /// </summary>
        internal virtual void MoveUp(double amount)
        {
            MoveVertically(-amount);
        }

        internal virtual void MoveVertically(double dy)
        {
            Move(0, dy);
        }

        internal virtual void MoveDown(double amount)
        {
            MoveVertically(amount);
        }

        internal virtual void MoveLeft(double amount) {
            MoveHorizontally(-amount);
        }

        internal virtual void MoveHorizontally(double dx) {
            Move(dx, 0);
        }

        internal virtual void Move(double dx, double dy)
        {
            nodeShape.Move(dx, dy);
        }

        internal virtual GenericTreeLayouter.SubtreeShape GetOriginalShape() {
            return shape;
        }

        /// <summary>
        /// Writes the working copy into the original shape through modificationMatrix. This is how
        /// moves and merges made in the working space reach the caller's shape.
        /// </summary>
        internal virtual void ApplyModification() {
            nodeShape.TransformInto(shape, modificationMatrix);
        }

        /// <summary>
        /// The placement methods choose a model direction: PlaceAbove uses South, PlaceLeft uses
        /// East, PlaceBelow uses West and PlaceAnywhere uses North. The overloads without spacing
        /// pass 0.
        /// </summary>
        internal virtual Vector PlaceAbove(PiecewiseLinearFunction border, double spacing) {
            return DoMove(Vector.South, border, spacing, false);
        }

        internal virtual Vector PlaceLeft(PiecewiseLinearFunction border, double spacing) {
            return DoMove(Vector.East, border, spacing, false);
        }

        internal virtual Vector PlaceBelow(PiecewiseLinearFunction border, double spacing) {
            return DoMove(Vector.West, border, spacing, false);
        }

        internal virtual Vector PlaceAnywhere(PiecewiseLinearFunction border, double spacing)
        {
            return PlaceAnywhere(border, spacing, false);
        }

        internal virtual Vector PlaceAbove(PiecewiseLinearFunction border)
        {
            return DoMove(Vector.South, border, 0, false);
        }
        
        internal virtual Vector PlaceLeft(PiecewiseLinearFunction border)
        {
            return DoMove(Vector.East, border, 0, false);
        }
        
        internal virtual Vector PlaceBelow(PiecewiseLinearFunction border)
        {
            return DoMove(Vector.West, border, 0, false);
        }

        internal virtual Vector PlaceAnywhere(PiecewiseLinearFunction border) {
            return PlaceAnywhere(border, 0, false);
        }

        /// <summary>
        /// When onlyPositive is set, a negative gap yields no move at all.
        /// </summary>
        internal virtual Vector PlaceAnywhere(
            PiecewiseLinearFunction border, double spacing, bool onlyPositive) {
            return DoMove(Vector.North, border, spacing, onlyPositive);
        }

        /// <summary>
        /// Computes the offset, applies it to the working copy and returns it, so callers can apply
        /// the same shift elsewhere.
        /// </summary>
        private Vector DoMove(Vector model, PiecewiseLinearFunction
            border, double spacing, bool onlyPositive)
        {
            Vector offset = GetMove(model, border, spacing, onlyPositive);
            Move(offset.GetComponent(0), offset.GetComponent(1));
            return offset;
        }

        /// <summary>
        /// The gap is the border distance minus spacing. For example, distance 30 and spacing 10
        /// scale the direction by 20. Distance 5 and spacing 10 give -5, which becomes Vector.Zero
        /// when onlyPositive is set.
        /// </summary>
        private Vector GetMove(Vector direction, PiecewiseLinearFunction border, double spacing, bool onlyPositive)
        {
            double diff = GetDistanceToBorder(direction, border) - spacing;
            if (onlyPositive && diff < 0)
                return Vector.Zero;
            return direction.Scale(diff);
        }

        /// <summary>
        /// The sign of the direction's Sum decides the operand order of MinimumDifferenceTo: the
        /// own border line comes first when the sum is zero or more, and the given border comes
        /// first when it is negative.
        /// </summary>
        internal virtual double GetDistanceToBorder(Vector modelDirection, PiecewiseLinearFunction border)
        {
            double answer;
            if(modelDirection.Sum()>=0) {
                answer = GetBorderLine(modelDirection).MinimumDifferenceTo(border);             
            } else {
                answer = border.MinimumDifferenceTo(GetBorderLine(modelDirection));                
            }
            return answer;
        }

        internal virtual double GetDistanceToBorder(int direction, PiecewiseLinearFunction other)
        {
            return GetDistanceToBorder(Vector.FromDirection(direction), other);
        }

        /// <summary>
        /// Directions other than North, East and South, West included, fall through to index 3.
        /// </summary>
        internal virtual PiecewiseLinearFunction GetBorderLine(Vector direction) {
            if(direction.Equals(Vector.North))
                return GetBorderLine(0);
            if(direction.Equals(Vector.East))
                return GetBorderLine(1);
            if(direction.Equals(Vector.South))
                return GetBorderLine(2);
            return GetBorderLine(3);
        }

        internal virtual PiecewiseLinearFunction GetLeftBorderLine(PiecewiseLinearFunction borderLine) {
            return DoUnion(Vector.East, borderLine);
        }

        internal virtual PiecewiseLinearFunction GetTopBorderLine(PiecewiseLinearFunction borderLine)
        {
            return DoUnion(Vector.South, borderLine);
        }

        internal virtual PiecewiseLinearFunction GetBottomBorderLine(PiecewiseLinearFunction borderLine)
        {
            return DoUnion(Vector.West, borderLine);
        }

        internal virtual PiecewiseLinearFunction GetCenterBorderLine(PiecewiseLinearFunction borderLine)
        {
            return DoUnion(Vector.North, borderLine);
        }

        /// <summary>
        /// Merges this shape's border line for the direction into the passed line. It uses
        /// ApplyMinimum for a negative Sum and ApplyMaximum otherwise, and it mutates and returns
        /// the passed line, not a copy.
        /// </summary>
        private PiecewiseLinearFunction DoUnion(Vector direction, PiecewiseLinearFunction borderLine) {
            PiecewiseLinearFunction segment = GetBorderLine(direction);
            if(direction.Sum()<0)
                borderLine.ApplyMinimum(segment);
            else
                borderLine.ApplyMaximum(segment);
            return borderLine;
        }

        internal virtual void SetLeftBorderLine(PiecewiseLinearFunction borderLine)
        {
            SetUnion(Vector.East, borderLine);
        }

        internal virtual void SetTopBorderLine(PiecewiseLinearFunction borderLine)
        {
            SetUnion(Vector.South, borderLine);
        }

        internal virtual void SetBottomBorderLine(PiecewiseLinearFunction borderLine)
        {
            SetUnion(Vector.West, borderLine);
        }

        internal virtual void SetCenterBorderLine(PiecewiseLinearFunction borderLine)
        {
            SetUnion(Vector.North, borderLine);
        }

        /// <summary>
        /// The mirror of DoUnion: the passed line is merged into this shape's own border line,
        /// which is changed in place.
        /// </summary>
        private void SetUnion(Vector direction, PiecewiseLinearFunction borderLine)
        {
            PiecewiseLinearFunction segment = GetBorderLine(direction);
            if (direction.Sum() < 0)
                segment.ApplyMinimum(borderLine);
            else
                segment.ApplyMaximum(borderLine);
        }

        /// <summary>
        /// Each element is cast to TransformableShape, so any other element type throws
        /// InvalidCastException. Children are added in iterator order.
        /// </summary>
        internal virtual void AddChildren(IList childShapes)
        {
            IIterator copy = childShapes.GetIterator();
            while(copy.HasNext)
            {
                TransformableShape child = (TransformableShape) copy.Next();
                AddChild(child);
            }
        }

        internal virtual RectangleBase GetCoreBounds()
        {
            return nodeShape.CoreBounds;
        }

        /// <summary>
        /// Moves by the difference to the current origin. For example, origin (3,4) and a target of
        /// (10,10) give Move(7,6).
        /// </summary>
        internal virtual void MoveTo(double x, double y)
        {
            Move(x - GetOriginX(), y - GetOriginY());
        }

        /// <summary>
        /// The same line is merged into two different border lines, so it must fit both merges.
        /// </summary>
        internal virtual void SetLeftAndBottomBorderLines(PiecewiseLinearFunction line)
        {
            SetLeftBorderLine(line);
            SetBottomBorderLine(line);
        }

        internal virtual void SetTopAndCenterBorderLines(PiecewiseLinearFunction line) {
            SetTopBorderLine(line);
            SetCenterBorderLine(line);
        }

        internal virtual double GetHeight()
        {
            // Vertical extent of the working copy. For example, MinY 5 and MaxY 25 give 20.
            return GetMaxY() - GetMinY();
        }

        internal virtual Matrix GetModificationMatrix()
        {
            return modificationMatrix;
        }

        internal virtual double GetWidth()
        {
            return GetMaxX() - GetMinX();
        }
    }
}
