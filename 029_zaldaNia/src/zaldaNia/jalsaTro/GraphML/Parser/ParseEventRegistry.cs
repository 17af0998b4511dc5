using System;
using zaldaNia.Support.Annotations;

namespace zaldaNia.jalsaTro.GraphML.Parser
{
  /// <summary>
  /// The events of one parse run (<see cref="IParseContext.ParseEvents"/>): the document reader
  /// raises them before and after the document and each graph.
  /// </summary>
  public sealed class ParseEventRegistry
  {
    /// <summary>Raised when a graph element is about to be parsed.</summary>
    public event EventHandler<ParsingEventArgs> GraphParsing;

    /// <summary>Raised when the whole document has been parsed.</summary>
    public event EventHandler<ParsingEventArgs> DocumentParsed;

    internal void OnGraphParsing([NotNull] ParsingEventArgs args)
    {
      var handler = GraphParsing;
      if (handler != null) handler(this, args);
    }

    internal void OnDocumentParsed([NotNull] ParsingEventArgs args)
    {
      var handler = DocumentParsed;
      if (handler != null) handler(this, args);
    }
  }
}
