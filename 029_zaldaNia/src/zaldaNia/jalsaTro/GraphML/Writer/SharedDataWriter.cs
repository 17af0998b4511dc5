using zaldaNia.Support.Annotations;
using zaldaNia.jalsaTro.GraphML.References;

namespace zaldaNia.jalsaTro.GraphML.Writer
{
  /// <summary>
  /// The context of the second write pass (<see cref="SerializationProperties.Pass"/> 2): the
  /// objects that the <see cref="ReferenceCollector"/> found shared are written once in the shared
  /// data and as references everywhere else; it hands on the collector and has its own events as the first pass does.
  /// </summary>
  public class SharedDataWriter : ReferenceWriter
  {
    public SharedDataWriter([NotNull] IWriteContext context, [NotNull] ReferenceCollector collector) : base(context, collector, 2)
    {
    }
  }
}
