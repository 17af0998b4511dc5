namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
  /// <summary>
  /// An ordered list of layers.
  /// </summary>
  public interface ILayerList
  {
    int Size();

    ILayer GetLayer(int i);

    /// <summary>
    /// Takes the LayerType of the layer it adds and returns that layer as an ILayer.
    /// </summary>
    ILayer Insert(LayerType type, int position);

    void Remove(int index);

    ILayerList CreateInstance();
  }
}
