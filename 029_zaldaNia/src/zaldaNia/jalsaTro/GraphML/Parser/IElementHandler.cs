/*
 * Handles one kind of data: it applies a default or reads data from an XML node, and carries a
 * processing precedence.
 */
namespace zaldaNia.jalsaTro.GraphML.Parser
{
    using System.Xml.Linq;

    public interface IElementHandler
    {
        ProcessingPrecedence Precedence { get; }

        void ApplyDefault(IParseContext context);

        void HandleData(IParseContext context, XObject node);
    }
}
