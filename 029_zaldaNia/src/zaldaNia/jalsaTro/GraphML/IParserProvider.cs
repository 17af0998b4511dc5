using zaldaNia.Support;
using zaldaNia.Support.Annotations;
using zaldaNia.jalsaTro.GraphML.Parser;

namespace zaldaNia.jalsaTro.GraphML
{
    /// <summary>
    /// Provides element parsers for the given parser arguments.
    /// </summary>
    public interface IParserProvider
    {
        /// <summary>
        /// Returns null when no parser fits args, so callers must check the result.
        /// </summary>
        [CanBeNull]
        IElementParser GetParser<TKey, TValue>([NotNull] ParserArgs args);
    }
}
