namespace zaldaNia.jalsaTro.Layout.Multipage
{
  /// <summary>
  /// The identity of an entity.
  /// </summary>
  public interface IEntityIdentity
  {
    /// <summary>
    /// IMultipageMapping returns this type for edge labels and IIdentifiable for node labels.
    /// </summary>
    object Id { get; }
  }
}
