/*
 * Produces the string ids written for graphs, nodes, edges and ports, each given the current write
 * context.
 */
namespace zaldaNia.jalsaTro.GraphML.Writer
{
    using zaldaNia.Canvas.Drawing;
    using zaldaNia.Canvas.Model;
    using zaldaNia.Canvas.Geometry.Structs;
    using zaldaNia.jalsaTro.UI.Model;

    public interface IIdGenerator
    {
        string GetGraphId(IGraph graph, IWriteContext context);

        string GetNodeId(INode node, IWriteContext context);

        string GetEdgeId(IEdge edge, IWriteContext context);

        string GetPortId(IPort port, IWriteContext context);
    }
}
