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

    public ReferenceWriter([NotNull] IWriteContext context, [NotNull] ReferenceCollector collector) : this(context, collector, 1)
    {
    }

    /// <summary>A pass of the given number that hands on the collector as its reference handler.</summary>
    protected ReferenceWriter([NotNull] IWriteContext context, [NotNull] ReferenceCollector collector, int pass) : base(context)
    {
      this.collector = collector;
      SetKeyed(SerializationProperties.Pass, pass);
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
