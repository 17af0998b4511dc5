namespace zaldaNia.jalsaTro.GraphML.References {

  /// <summary>
  /// The kinds of references.
  /// </summary>
  public enum ReferenceKind {
    /// <summary>
    /// Internal references are written in the file, external ones are not.
    /// </summary>
    Internal,
    External
  }
}
