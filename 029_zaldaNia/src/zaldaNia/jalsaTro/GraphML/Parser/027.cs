using System.Xml.Linq;
using zaldaNia.Support.Annotations;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.GraphML.Parser
{
    /// <summary>
    /// Assigns ids to parsed graph elements.
    /// </summary>
    public interface IIdAssigner
    {
        /// <summary>
        /// One overload for each element type.
        /// </summary>
        void AssignId([NotNull] IGraph graph, [NotNull] string id, [NotNull] IParseContext context);

        void AssignId([NotNull] INode node, [NotNull] string id, [NotNull] IParseContext context);

        void AssignId([NotNull] IEdge edge, [NotNull] string id, [NotNull] IParseContext context);

        void AssignId([NotNull] IPort port, [NotNull] string id, [NotNull] IParseContext context);
    }

    /// <summary>
    /// The order in which element parsers run.
    /// </summary>
    public enum ParsePrecedence
    {
        /// <summary>
        /// First and Last use the extreme int values, so nothing can be ordered before or after
        /// them. Otherwise lower values run earlier, from -20 up to 20.
        /// </summary>
        First = int.MinValue,
        BeforeOwner = -20,
        BeforeChildren = -10,
        Default = 0,
        AfterChildren = 10,
        AfterOwner = 20,
        Last = int.MaxValue,
    }

    /// <summary>
    /// Parses an XML node within a parse context.
    /// </summary>
    public interface IElementParser
    {
        /// <summary>
        /// Parsers run in ascending order of this value.
        /// </summary>
        ParsePrecedence Precedence { get; }

        /// <summary>
        /// Parses node within context.
        /// </summary>
        void Parse(IParseContext context, XObject node);

        /// <summary>
        /// Used when no data is present, so that the default still gets applied.
        /// </summary>
        void ApplyDefault(IParseContext context);
    }
}
