using System.Xml.Linq;

namespace zaldaNia.jalsaTro.GraphML.Parser {
  /// <summary>
  /// Applies parsed data and default values.
  /// </summary>
  public interface IDefaultValueApplier {
    /// <summary>Gets the precedence of this instance.</summary>
    DeserializationPrecedence Precedence { get; }
    /// <summary>Applies the data of the given node.</summary>
    void Apply(IParseContext context, XObject node);
    /// <summary>Applies the default value.</summary>
    void ApplyDefault(IParseContext context);
  }
}
