/*
 * Exposes node and edge data providers as forward iterators, resolves the source and target of an
 * edge object, and looks up a reader by data key.
 */
namespace zaldaNia.jalsaTro.Algorithms
{
  using zaldaNia.jalsaTro.Util;

  public interface IDataProviderMap
  {
    IForwardIterator NodeDataProviders();

    IForwardIterator EdgeDataProviders();

    object GetSource(object edgeObject);

    object GetTarget(object edgeObject);

    IDataHolderReader GetDataProvider(object dataKey);

    object[] DataProviderKeys { get; }
  }
}
