namespace zaldaNia.jalsaTro.GraphML
{
  /// <summary>
  /// The default direction of the edges of a graph element (its <c>edgedefault</c> attribute).
  /// </summary>
  public enum Directedness
  {
    Directed,
    Undirected
  }
}
