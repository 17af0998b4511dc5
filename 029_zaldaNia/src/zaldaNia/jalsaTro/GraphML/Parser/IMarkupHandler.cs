using System.Xml.Linq;

namespace zaldaNia.jalsaTro.GraphML.Parser {

  /// <summary>
  /// Handles markup while parsing.
  /// </summary>
  public interface IMarkupHandler {
    /// <summary>
    /// Handlers run in the order of their precedence.
    /// </summary>
    HandlerPrecedence Precedence { get; }
    void Handle(IParseContext context, XObject node);
    /// <summary>
    /// Applies the default value when no data was present.
    /// </summary>
    void ApplyDefault(IParseContext context);
  }
}
