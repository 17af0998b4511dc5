using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas.Input;
using zaldaNia.jalsaTro.UI.Model;
using zaldaNia.Support.Annotations;

namespace zaldaNia.jalsaTro.UI.Input
{
    /// <summary>
    /// Creates a node in the given graph at the given location.
    /// </summary>
    [CanBeNull]
    public delegate INode NodeCreator([NotNull] IInputModeContext context, [NotNull] IGraph graph, PointD location);
}
