/*
 * Finds an element handler for parse arguments, chosen by two type parameters; the result may be
 * null.
 */
namespace zaldaNia.jalsaTro.GraphML
{
    using zaldaNia.Support.Annotations;
    using zaldaNia.jalsaTro.GraphML.Parser;

    public interface IHandlerResolver
    {
        [CanBeNull]
        zaldaNia.jalsaTro.GraphML.Parser.IElementHandler FindHandler<TKey, TValue>([NotNull] zaldaNia.jalsaTro.GraphML.Parser.ParseArgs args);
    }
}
