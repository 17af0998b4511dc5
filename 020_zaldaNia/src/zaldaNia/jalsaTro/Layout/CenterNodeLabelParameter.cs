/*
 * Places a node label as a box of the label's size, either centered on the node or pushed outward,
 * opposite the average direction from the node to its neighbours. CalculateLabelPlacement wraps
 * the single box from CalculateLabelBox as the only candidate. The node and graph are fixed at
 * construction and used instead of the layout passed in, which only sets the centered start
 * position. A flag on the instance stops a nested call from repeating the neighbour walk while one
 * is in progress.
 */
using System;
using zaldaNia.jalsaTro.Algorithms.Geometry;
using zaldaNia.jalsaTro.Layout;
using zaldaNia.jalsaTro.Algorithms;

namespace zaldaNia.jalsaTro.Layout {
  public class CenterNodeLabelParameter : INodeLabelModel {
    /// <summary>
    /// Source of neighbour centers and node size; the passed node layout is used only for the
    /// centered position.
    /// </summary>
    private LayoutGraph graph;
    private Node node;
    /// <summary>
    /// Set only for the duration of the neighbour walk; a call arriving while it is set gets the
    /// centered box.
    /// </summary>
    private bool calculating = false;

    public CenterNodeLabelParameter(LayoutGraph g, Node n) { graph = g; node = n; }
    public virtual object DefaultParameter { get { return null; } }

    public virtual OrientedRectangle CalculateLabelBox(Dimension2D labelSize, INodeLayout nodeLayout, object param) {
      double px = nodeLayout.X + (nodeLayout.Width - labelSize.Width) / 2.0;
      double py = nodeLayout.Y + (nodeLayout.Height - labelSize.Height) / 2.0;
      
      Node n = this.node;
      // No node, no edges or a nested call: the centered box is returned and no division by a zero
      // degree can happen.
      if (calculating || n == null || n.Degree <= 0) {
        return new OrientedRectangle(new Point2D(px, py + labelSize.Height), labelSize);
      }
      calculating = true;
      try {
        double nx = 0;
        double ny = 0; 
        IEdgeCursor edges = n.CreateEdgeCursor(); 
        
        while (edges.Ok) {
          Edge edge = edges.Edge;
          Node t = edge.GetOpposite(n);
          nx += this.graph.GetCenterX(n) - this.graph.GetCenterX(t);
          ny += this.graph.GetCenterY(n) - this.graph.GetCenterY(t);
          edges.Next();
        }     
        // Averages the vectors pointing from each neighbour to this node.
        nx /= n.Degree;
        ny /= n.Degree;        
        
        // When the neighbours balance out to a zero vector, the centered box is returned below.
        if (nx != 0 || ny != 0) {
          double pmag = Math.Sqrt(nx*nx+ny*ny);
          double nodeSize = Math.Sqrt(this.graph.GetWidth(n)*this.graph.GetWidth(n)+this.graph.GetHeight(n)*this.graph.GetHeight(n));
          // Rescales the average to the node diagonal plus 10, e.g. a 30x40 node (diagonal 50)
          // with one neighbour 100 below it gives (0,-100), scaled to (0,-60).
          nx = nx * (nodeSize + 10) / pmag;
          ny = ny * (nodeSize + 10) / pmag;
          return new OrientedRectangle(new Point2D(px + nx, py + ny + labelSize.Height), labelSize);
        }
      } finally {
        calculating = false;
      }
      return new OrientedRectangle(new Point2D(px, py + labelSize.Height), labelSize);
    }

    public virtual object CreateParameter(OrientedRectangle labelBounds, INodeLayout nodeLayout) { return null; }


    /// <summary>
    /// The model's parameter is always null, so the box is recomputed from sizes alone.
    /// </summary>
    public virtual DoublyLinkedList CalculateLabelPlacement(INodeLabelLayout nl, INodeLayout nodeLayout) {
      DoublyLinkedList model = new DoublyLinkedList();
      OrientedRectangle mbounds = CalculateLabelBox(nl.OrientedBox.Size, nodeLayout, null);
      model.Add(new PlacedLabel2(mbounds, null, nl, false));
      return model;
    }
  }
}
