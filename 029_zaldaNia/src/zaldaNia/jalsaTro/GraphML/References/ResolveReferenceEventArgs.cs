using System;
using zaldaNia.Support.Annotations;
using zaldaNia.jalsaTro.GraphML.Parser;

namespace zaldaNia.jalsaTro.GraphML.References
{
  /// <summary>
  /// Asks the handlers for the object that a reference id stands for while a document is read;
  /// setting <see cref="Value"/> answers it.
  /// </summary>
  public class ResolveReferenceEventArgs : EventArgs
  {
    private object value;

    public ResolveReferenceEventArgs([NotNull] IParseContext context, [NotNull] string referenceId)
    {
      Context = context;
      ReferenceId = referenceId;
    }

    [NotNull]
    public IParseContext Context { get; private set; }

    [NotNull]
    public string ReferenceId { get; private set; }

    /// <summary>The object the reference stands for; setting it marks the query handled.</summary>
    public object Value
    {
      get { return value; }
      set
      {
        this.value = value;
        Handled = true;
      }
    }

    public bool Handled { get; private set; }
  }
}
