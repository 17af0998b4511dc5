using zaldaNia.Support.Annotations;

namespace zaldaNia.jalsaTro.GraphML.Writer {

  /// <summary>
  /// Serializes an object to XML.
  /// </summary>
  public interface ISerializer {
    /// <summary>
    /// Writes the subject, which may be null.
    /// </summary>
    void Serialize([NotNull] IWriteContext context, [CanBeNull] object subject);
  }
}
