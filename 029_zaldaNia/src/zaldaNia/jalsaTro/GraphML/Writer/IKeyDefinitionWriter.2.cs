/*
 * Writes a GraphML key definition. It decides whether to write it, carries a writer precedence,
 * supplies attributes for the key element and for data tags, and writes the definition and its
 * content as separate steps.
 */
namespace zaldaNia.jalsaTro.GraphML.Writer
{
    using System.Collections.Generic;
    using System.Windows.Markup;
    using zaldaNia.Canvas.Geometry.Structs;
    using zaldaNia.Canvas.Model;
    using zaldaNia.Canvas.Drawing;
    using zaldaNia.Support.Annotations;
    using zaldaNia.jalsaTro.UI.Model;
    using zaldaNia.jalsaTro.GraphML.Parser;

    public interface IKeyDefinitionWriter
    {
        bool ShouldWriteKeyDefinition([NotNull] IWriteContext ctx);
        WriterPrecedence Precedence { get; }
        [NotNull]
        IEnumerable<GraphMLAttribute> KeyDefinitionAttributes { get; }
        [NotNull]
        IEnumerable<GraphMLAttribute> DataTagAttributes { get; }
        void WriteKeyDefinition([NotNull] IWriteContext ctx);
        void WriteKeyDefinitionContent([NotNull] IWriteContext ctx);
    }
}
