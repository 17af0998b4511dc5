using System;
using zaldaNia.Support.Annotations;

namespace zaldaNia.jalsaTro.GraphML.Writer
{
  /// <summary>
  /// The events of one write run (<see cref="IWriteContext.WriteEvents"/>). A registry that is
  /// attached to another one also receives the other's events, so the handlers added to
  /// <see cref="GraphMLWriter.WriteEvents"/> see the events of every write context.
  /// </summary>
  public class WriteEventRegistry
  {
    /// <summary>Raised when the top-level graphml element has been started.</summary>
    public event EventHandler<GraphMLWritingEventArgs> GraphMLWriting;

    /// <summary>Forwards the events of <paramref name="source"/> to the handlers of this registry.</summary>
    public void Attach([NotNull] WriteEventRegistry source)
    {
      if (source != this) source.GraphMLWriting += (sender, args) => OnGraphMLWriting(args);
    }

    internal void OnGraphMLWriting([NotNull] GraphMLWritingEventArgs args)
    {
      var handler = GraphMLWriting;
      if (handler != null) handler(this, args);
    }
  }
}
