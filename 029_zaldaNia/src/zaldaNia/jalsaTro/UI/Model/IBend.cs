/*
 * Declares a bend as a model item that has an owning edge and a non-null location.
 */
using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Model;
using zaldaNia.Support.Annotations;

namespace zaldaNia.jalsaTro.UI.Model {
  public interface IBend : IModelItem {
    IEdge Owner { get; }

    [NotNull]
    IPoint Location { get; }
  }
}
