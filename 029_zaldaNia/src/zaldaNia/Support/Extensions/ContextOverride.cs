/*
 * Receives an item and the base implementation's result, which may be null, and returns a
 * replacement or null; TResult must be a reference type.
 */
namespace zaldaNia.Support.Extensions
{
    using System.Xml.Linq;
    using zaldaNia.Canvas.Drawing;
    using zaldaNia.Canvas.Geometry.Structs;
    using zaldaNia.Canvas.Model;
    using zaldaNia.Support.Annotations;

    [CanBeNull]
    public delegate TResult ContextOverride<TContext, TResult>(TContext item, [CanBeNull] TResult baseImplementation) where TResult: class;
}
