using System;
using zaldaNia.Support.Annotations;

namespace zaldaNia.jalsaTro.GraphML.Writer
{
  /// <summary>
  /// Event args for serialization events.
  /// </summary>
  public sealed class SerializingEventArgs : EventArgs
  {
    private readonly IWriteContext _context;
    private object _item;
    private Type _sourceType;
    private bool _handled;

    /// <summary>
    /// Create SerializingEventArgs
    /// </summary>
    /// <param name="context"></param>
    /// <param name="item"></param>
    public SerializingEventArgs([NotNull] IWriteContext context, [CanBeNull] object item) : 
      this(context, item, null)
    {
    }

    /// <summary>
    /// Create SerializingEventArgs
    /// </summary>
    /// <param name="context"></param>
    /// <param name="item"></param>
    /// <param name="serializationType"> </param>
    public SerializingEventArgs([NotNull] IWriteContext context, [CanBeNull] object item, [CanBeNull] Type serializationType)
    {
      _context = context;
      _item = item;
      _sourceType = serializationType;
    }

    /// <summary>
    /// What is suggeste to be serialized
    /// </summary>
    [CanBeNull]
    public object Item
    {
      get { return _item; }
    }

    /// <summary>
    /// The suggested object type for serialization
    /// </summary>
    [CanBeNull]
    public Type SourceType
    {
      get{return _sourceType;}
    }

    /// <summary>
    /// Flag indicating whether the serialization was handled in an event
    /// handler.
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
    /// The context providing access to the writer as well
    /// as state information during serialization.
    /// </summary>
    [NotNull]
    public IWriteContext Context
    {
      get
      {
        return _context;
      }
    }

    /// <summary>
    /// The GraphMLWriter providing the output stream.
    /// </summary>
    public IGraphMLWriter Writer
    {
      get
      {
        return _context.Writer;
      }
    }

    /// <summary>
    /// Set a new item that will be serialized instead of the original one.
    /// </summary>
    public void SetItem([CanBeNull] object item, Type serializationType)
    {
      _item = item;
      _sourceType = serializationType;
    }
  }
}
