using System;
using System.Xml.Linq;
using zaldaNia.Support.Annotations;

namespace zaldaNia.jalsaTro.GraphML.Parser
{
  /// <summary>
  /// Event class for GraphML parsing events.
  /// </summary>
  public sealed class ParseEventArgs : EventArgs
  {
    private readonly IParseContext _context;
    private readonly XObject _xmlNode;
    private readonly Type _targetType;
    private object _result;
    private bool _handled;

    /// <summary>
    /// Instantiates a new instance of <see cref="ParseEventArgs"/>.
    /// </summary>
    /// <param name="context">The current parsing context.</param>
    /// <param name="xmlNode">The node to be parsed.</param>
    public ParseEventArgs([NotNull] IParseContext context, [NotNull] XObject xmlNode) : this (context, xmlNode, null)
    {}

    /// <summary>
    /// Instantiates a new instance of <see cref="ParseEventArgs"/>.
    /// </summary>
    /// <param name="context">The current parsing context.</param>
    /// <param name="xmlNode">The node to be parsed.</param>
    /// <param name="targetType">The expected type of the result.</param>
    public ParseEventArgs([NotNull] IParseContext context, [NotNull] XObject xmlNode, [CanBeNull] Type targetType)
    {
      _context = context;
      _xmlNode = xmlNode;
      _targetType = targetType;
    }

    /// <summary>
    /// The target type for the value to be deserialized.
    /// </summary>
    [CanBeNull]
    public Type TargetType
    {
      get { return _targetType; }
    }

    /// <summary>
    /// The result of the deserialization.
    /// </summary>
    [CanBeNull]
    public object Result
    {
      get
      {
        return _result;
      }
      set
      {
        if(_targetType != null && value != null && !_targetType.IsInstanceOfType(value))
        {
          throw new ArgumentOutOfRangeException("value", "Value needs to be of type "+_targetType);
        }
        _result = value;
        Handled = true;
      }
    }

    /// <summary>
    /// Flags the event as handled if set accordingly in an event handler.
    /// </summary>
    public bool Handled
    {
      get
      {
        return _handled;
      }
      set
      {
        _handled = value;
      }
    }

    /// <summary>
    /// Accesses the current parsing context.
    /// </summary>
    [NotNull]
    public IParseContext Context
    {
      get
      {
        return _context;
      }
    }

    /// <summary>
    /// The node actually being parsed.
    /// </summary>
    [NotNull]
    public XObject XmlNode
    {
      get
      {
        return _xmlNode;
      }
    }
  }
}
