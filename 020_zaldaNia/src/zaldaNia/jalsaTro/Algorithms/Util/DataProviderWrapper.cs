/*
 * Lets lookups on a graph's data accessor, registered under a key, check a wrapping accessor first
 * and fall back to the one that was there before. Wrap swaps the graph's entry for this wrapper,
 * Refresh puts the original entry back, and Dispose calls Refresh and then releases the wrapping
 * map. When the wrapping accessor is an IDataWriter, DataMapView offers a view that reads through
 * Get and writes to the wrapping accessor. Only object-valued reads are supported.
 */
using System;
namespace zaldaNia.jalsaTro.Algorithms.Util
{
  public class DataProviderWrapper : IDataAccessor
  {
    /// <summary>
    /// The accessor registered under the key before wrapping, used by Get as a fallback and put
    /// back by Refresh; null when the graph had none.
    /// </summary>
    private IDataAccessor wrappedProvider;
    private object providerKey;
    private Graph graph;
    private IDataAccessor wrappingProvider;
    /// <summary>
    /// Stays null unless the wrapping accessor is an IDataWriter, so DataMapView throws in that
    /// case.
    /// </summary>
    private DoubleDataProvider dataMapView;
    /// <summary>
    /// Stores both accessors without touching any graph, so providerKey stays null and both Refresh
    /// and Dispose throw InvalidOperationException.
    /// </summary>
    public DataProviderWrapper(IDataAccessor wrapper, IDataAccessor provider)
    {
      wrappedProvider = provider;
      wrappingProvider = wrapper;
      InitDataMapView(wrapper);
    }
    public DataProviderWrapper(IDataAccessor wrapper, Graph graph, object dataProviderKey)
    {
      wrappingProvider = wrapper;
      // wrappingProvider must be assigned before this call, because Wrap registers it directly
      // when the graph has no provider under the key.
      Wrap(graph, dataProviderKey);
      InitDataMapView(wrapper);
    }
    public virtual DoubleDataProvider DataMapView
    {
      get
      {
        if (dataMapView == null)
          throw new System.InvalidOperationException("wrapper must be of type DataAcceptor");
        return dataMapView;
      }
    }
    private void InitDataMapView(IDataAccessor wrapper)
    {
      if (wrapper is IDataWriter)
        dataMapView = new ProviderDataMap(this);
    }
    public static DataProviderWrapper WrapNodeProvider(Graph graph, object dataProviderKey)
    {
      return new DataProviderWrapper(graph.CreateNodeMap(), graph, dataProviderKey);
    }
    public static DataProviderWrapper WrapEdgeProvider(Graph graph, object dataProviderKey)
    {
      return new DataProviderWrapper(graph.CreateEdgeMap(), graph, dataProviderKey);
    }
    public virtual void Wrap(Graph g, object dataProviderKey)
    {
      if (dataProviderKey == null)
        throw new System.ArgumentException("Key must be non-null!");
      wrappedProvider = g.GetDataProvider(dataProviderKey);
      providerKey = dataProviderKey;
      graph = g;
      // With an existing provider, this wrapper takes its place so lookups can fall back to it;
      // otherwise the wrapping accessor is registered on its own.
      if (wrappedProvider != null)
      {
        g.RemoveDataProvider(dataProviderKey);
        g.AddDataProvider(dataProviderKey, this);
      }
      else
        g.AddDataProvider(dataProviderKey, wrappingProvider);
    }
    public virtual void Refresh()
    {
      if (providerKey == null)
        throw new System.InvalidOperationException("Provider must have been wrapped previously!");
      // Removes whatever is registered now and puts the original provider back if there was one;
      // when there was none, the key ends up with no provider.
      IDataAccessor provider = graph.GetDataProvider(providerKey);
      if (provider != null)
        graph.RemoveDataProvider(providerKey);
      if (wrappedProvider != null)
        graph.AddDataProvider(providerKey, wrappedProvider);
    }
    public virtual object Get(object dataHolder)
    {
      object value = wrappingProvider.Get(dataHolder);
      // A non-null wrapping value wins; if the wrapping accessor yields null and the wrapped one
      // yields 5, the result is 5.
      return value != null || wrappedProvider == null ? value : wrappedProvider.Get(dataHolder);
    }
    public virtual bool GetBool(object dataHolder)
    {
      throw new System.NotSupportedException("Object supported only!");
    }
    public virtual double GetDouble(object dataHolder)
    {
      throw new System.NotSupportedException("Object supported only!");
    }
    public virtual int GetInt(object dataHolder)
    {
      throw new System.NotSupportedException("Object supported only!");
    }
    public virtual IDataAccessor WrappedProvider
    {
      get
      {
        return this.wrappedProvider;
      }
    }
    public virtual IDataAccessor WrappingProvider
    {
      get
      {
        return this.wrappingProvider;
      }
    }
    public virtual void Dispose()
    {
      // Restores the graph's registration first, then releases the wrapping map through the
      // matching graph method before dropping all references.
      Refresh();
      if (wrappingProvider is INodeMap)
        graph.DisposeNodeMap((INodeMap) wrappingProvider);
      if (wrappingProvider is IEdgeMap)
        graph.DisposeEdgeMap((IEdgeMap) wrappingProvider);
      wrappingProvider = null;
      wrappedProvider = null;
      graph = null;
    }
    private sealed class ProviderDataMap : DoubleDataProvider
    {
      private readonly DataProviderWrapper owner;
      public ProviderDataMap(DataProviderWrapper owner)
      {
        this.owner = owner;
      }
      public object Get(object dataHolder)
      {
        return owner.Get(dataHolder);
      }
      public int GetInt(object dataHolder)
      {
        throw new System.InvalidOperationException("Only get(Object) may be used");
      }
      public double GetDouble(object dataHolder)
      {
        throw new System.InvalidOperationException("Only get(Object) may be used");
      }
      public bool GetBool(object dataHolder)
      {
        throw new System.InvalidOperationException("Only get(Object) may be used");
      }
      public void Set(object dataHolder, object value)
      {
        ((IDataWriter) owner.wrappingProvider).Set(dataHolder, value);
      }
      public void SetInt(object dataHolder, int value)
      {
        throw new System.InvalidOperationException("Only set(Object) may be used");
      }
      public void SetDouble(object dataHolder, double value)
      {
        throw new System.InvalidOperationException("Only set(Object) may be used");
      }
      public void SetBool(object dataHolder, bool value)
      {
        throw new System.InvalidOperationException("Only set(Object) may be used");
      }
    }
  }
}
