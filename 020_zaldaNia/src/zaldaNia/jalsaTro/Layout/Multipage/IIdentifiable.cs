namespace zaldaNia.jalsaTro.Layout.Multipage
{
  /// <summary>
  /// An element that has an identifier.
  /// </summary>
  public interface IIdentifiable
  {
    /// <summary>
    /// Has the same shape as IEntityIdentity. IMultipageMapping returns this type for node labels.
    /// </summary>
    object Id { get; }
  }
}
