using zaldaNia.Support.Annotations;
using zaldaNia.jalsaTro.GraphML.References;

namespace zaldaNia.jalsaTro.GraphML.Writer
{
  /// <summary>
  /// The context of the second write pass (<see cref="SerializationProperties.Pass"/> 2): the
  /// objects that the <see cref="ReferenceCollector"/> found shared are written once in the shared
  /// data and as references everywhere else.
  /// </summary>
  public class SharedDataWriter : ChildWriteContext
  {
    private readonly ReferenceCollector collector;
    private readonly WriteEventRegistry writeEvents = new WriteEventRegistry();

    public SharedDataWriter([NotNull] IWriteContext context, [NotNull] ReferenceCollector collector) : base(context)
    {
      this.collector = collector;
      SetKeyed(SerializationProperties.Pass, 2);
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
