using zaldaNia.Support.Annotations;

namespace zaldaNia.jalsaTro.GraphML.Writer {
  /// <summary>
  /// Serializes objects to GraphML.
  /// </summary>
  public interface ISerializer {
    /// <summary>Serializes the subject.</summary>
    void Serialize([NotNull] IWriteContext context, [CanBeNull] object subject);
  }
}
