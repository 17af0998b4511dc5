/*
 * Turns an XML node into an object using a parse context.
 */
namespace zaldaNia.jalsaTro.GraphML.Parser
{
    using System.Xml.Linq;
    
    public interface IElementDeserializer
    {
        object Deserialize(IParseContext context, XObject node);
    }
}
