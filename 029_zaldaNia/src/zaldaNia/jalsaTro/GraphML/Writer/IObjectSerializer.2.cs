/*
 * Writes an object, which may be null, through a write context.
 */
namespace zaldaNia.jalsaTro.GraphML.Writer
{
    using zaldaNia.Canvas.Geometry;
    using zaldaNia.Canvas.Geometry.Structs;
    using zaldaNia.Support.Annotations;
    using zaldaNia.jalsaTro.UI.Model;

    public interface IObjectSerializer
    {
        void Serialize([NotNull] IWriteContext context, [CanBeNull] object subject);
    }
}
