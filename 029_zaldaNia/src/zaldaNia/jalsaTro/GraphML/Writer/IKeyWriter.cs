/*
 * Describes one key: the attributes and content of its definition and of its data tags, plus a
 * precedence that orders it among other writers.
 */
using System.Collections.Generic;
using zaldaNia.Support.Annotations;

namespace zaldaNia.jalsaTro.GraphML.Writer {

  /// <summary>
  /// Writes key definitions and data tags.
  /// </summary>
  public interface IKeyWriter {
    /// <summary>
    /// WriterPrecedence places a writer before the children, at the default position, or after the
    /// children.
    /// </summary>
    WriterPrecedence Precedence { get; }

    [NotNull]
    IEnumerable<GraphMLAttribute> KeyDefinitionAttributes { get; }

    [NotNull]
    IEnumerable<GraphMLAttribute> DataTagAttributes { get; }

    bool CanWriteDataTag([NotNull] IWriteContext ctx);

    void WriteDataTagContent([NotNull] IWriteContext ctx);

    void WriteKeyDefinitionContent([NotNull] IWriteContext ctx);
  }
}
