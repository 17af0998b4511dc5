/*
 * Builds a PathShape for a haitimtbepmras context; the annotation allows a null result, so callers
 * must check for it.
 */
namespace zaldaNia.Canvas.Model{using System.Reflection;using zaldaNia.Canvas.Drawing;using zaldaNia.Support.Annotations;
public interface IPathProvider{[CanBeNull]
zaldaNia.Canvas.Drawing.PathShape CreatePath(zaldaNia.Canvas.Drawing.haitimtbepmras canvasContext);}}
