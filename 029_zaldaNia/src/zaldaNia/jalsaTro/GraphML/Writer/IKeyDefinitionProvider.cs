using System.Collections.Generic;

using zaldaNia.Support.Annotations;

namespace zaldaNia.jalsaTro.GraphML.Writer {
  /// <summary>
  /// Writes key definitions and data tags.
  /// </summary>
  public interface IKeyDefinitionProvider {
    /// <summary>Gets the precedence of this instance.</summary>
    WritePrecedence Precedence { get; }
    /// <summary>Gets the attributes of the key definition.</summary>
    [NotNull]
    IEnumerable<GraphMLAttribute> KeyDefinitionAttributes { get; }
    /// <summary>Gets the attributes of the data tag.</summary>
    [NotNull]
    IEnumerable<GraphMLAttribute> DataTagAttributes { get; }
    /// <summary>Determines whether this instance applies to the current context.</summary>
    bool IsApplicable([NotNull] IWriteContext ctx);
    /// <summary>Writes the data tag.</summary>
    void WriteDataTag([NotNull] IWriteContext ctx);
    /// <summary>Writes the content of the key definition.</summary>
    void WriteKeyDefinitionContent([NotNull] IWriteContext ctx);
  }
}
