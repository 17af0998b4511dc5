using System;
using System.Xml.Linq;
using zaldaNia.Support.Annotations;

namespace zaldaNia.jalsaTro.GraphML.Parser
{
  /// <summary>
  /// Event arguments for the <see cref="GraphMLParser.Parsing"/> event.
  /// This event is fired during the deserialization process for GraphML elements.
  /// </summary>
  public class ParsingEventArgs : EventArgs
  {
    private readonly IParseContext context;
    private readonly XElement element;

    /// <summary>
    /// Constructs a new <see cref="ParsingEventArgs"/> instance
    /// </summary>
    /// <param name="context">Provides context information for the parsing process.</param>
    /// <param name="element">The Xml element to parse. May be <code>null</code></param>
    public ParsingEventArgs([NotNull] IParseContext context, [CanBeNull] XElement element)
    {
      this.context = context;
      // May be null, so handlers must check Element before using it.
      this.element = element;
    }

    /// <summary>
    /// Returns the <see cref="IParseContext"/>.
    /// </summary>
    /// <remarks>The context provides service lookup via
    /// <see cref="IParseContext.Lookup"/> for the parsing process.
    /// </remarks>
    [NotNull]
    public IParseContext Context
    {
      get { return context; }
    }

    /// <summary>
    /// Returns the actual Xml element for which the deserialization is requested.
    /// </summary>
    [CanBeNull]
    public XElement Element
    {
      get { return element; }
    }
  }
}
