using System;
using System.Collections.Generic;
using System.Xml.Linq;
using zaldaNia.Support.Annotations;

namespace zaldaNia.jalsaTro.GraphML.Parser
{
  /// <summary>
  /// Event arguments for the <see cref="GraphMLParser.QueryInputHandlers"/> event.
  /// This event is fired during the deserialization process to collect the handlers
  /// for a GraphML key definition.
  /// The handler is expected to add a number of <see cref="IElementHandler"/>
  /// to the handler list via the <see cref="AddHandler"/> method.
  /// </summary>
  public sealed class QueryInputEventArgs : EventArgs
  {
    private readonly IParseContext context;
    private readonly XElement keyDefinition;
    private readonly IList<IElementHandler> handlers;
    private bool handled;

    /// <summary>
    /// Constructs a new <see cref="QueryInputEventArgs"/> instance
    /// </summary>
    /// <param name="context">Handler context for service lookup.</param>
    /// <param name="keyDefinition">The specific key definition</param>
    /// <param name="handlers">The list to which handlers can be add</param>
    public QueryInputEventArgs([NotNull] IParseContext context, [NotNull] XElement keyDefinition, [NotNull] IList<IElementHandler> handlers)
    {
      this.context = context;
      this.keyDefinition = keyDefinition;
      this.handlers = handlers;
    }

    /// <summary>
    /// Adds a handler to the collection of handlers for the key definition.
    /// </summary>
    /// <param name="handler">The handled found.</param>
    public void AddHandler([NotNull] IElementHandler handler)
    {
      // Adding a handler marks the query as handled; there is no way to add one without setting
      // the flag.
      Handled = true;
      // Handlers land directly in the caller's list, in the order subscribers add them.
      handlers.Add(handler);
    }

    /// <summary>
    /// Returns the XmlElement describing the key definition of the property
    /// </summary>
    [NotNull]
    public XElement KeyDefinition
    {
      get { return keyDefinition; }
    }

    /// <summary>
    /// Denotes whether someone expressed interest in the event. The flag is set to true
    /// when <see cref="AddHandler"/> is invoked at least once.
    /// </summary>
    public bool Handled
    {
      get { return handled; }
      set { handled = value; }
    }

    /// <summary>
    /// Returns the <see cref="IParseContext"/>.
    /// </summary>
    /// <remarks>The context provides service lookup via
    /// <see cref="IParseContext.Lookup"/> for the deserialization process.
    /// </remarks>
    [NotNull]
    public IParseContext Context
    {
      get { return context; }
    }
  }
}
