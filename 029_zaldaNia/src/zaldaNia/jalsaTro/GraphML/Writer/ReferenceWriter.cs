using zaldaNia.Support.Annotations;
using zaldaNia.jalsaTro.GraphML.References;

namespace zaldaNia.jalsaTro.GraphML.Writer
{
  /// <summary>
  /// The context of the first write pass (<see cref="SerializationProperties.Pass"/> 1): its
  /// output is discarded, and its <see cref="ReferenceCollector"/> counts the shared objects.
  /// </summary>
  public class ReferenceWriter : ChildWriteContext
  {
    private readonly ReferenceCollector collector;
    private readonly WriteEventRegistry writeEvents = new WriteEventRegistry();

    public ReferenceWriter([NotNull] IWriteContext context, [NotNull] ReferenceCollector collector) : base(context)
    {
      this.collector = collector;
      SetKeyed(SerializationProperties.Pass, 1);
    }

    public override object Lookup(System.Type type)
    {
      return type == typeof(IReferenceHandler) ? collector : base.Lookup(type);
    }

    /// <summary>This pass's own events; <see cref="GraphMLWriter"/> attaches its registry to them.</summary>
    public override WriteEventRegistry WriteEvents
    {
      get { return writeEvents; }
    }
  }
}
