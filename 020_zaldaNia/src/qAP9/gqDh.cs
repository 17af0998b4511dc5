namespace qAP9
{
	using System;

	
	using GraphBase = zaldaNia.Algorithms.Graph;
	
	/// <summary> Data provider that chains its own provider with a provider that
	/// was previously registered at a graph under the same key.
	/// Lookups first query the own provider and then fall back to the
	/// wrapped provider. Writes only go to the own provider.
	/// </summary>
	internal class gqDh:IDataProvider
	{
		/// <summary> The provider that is wrapped by this instance.</summary>
		private IDataProvider wrappedProvider;
		/// <summary> The key under which this instance is registered at the graph.</summary>
		private System.Object dataKey;
		/// <summary> The graph this instance is registered at.</summary>
		private GraphBase graph;
		/// <summary> The provider that holds the own data.</summary>
		private IDataProvider provider;
		/// <summary> The data acceptor that writes to the own provider.</summary>
		private CAMh dataAcceptor;
		public gqDh(IDataProvider ownProvider, IDataProvider wrapped)
		{
			wrappedProvider = wrapped;
			provider = ownProvider;
			initDataAcceptor(ownProvider);
		}
		/// <summary> Creates a new instance and registers it at the given graph
		/// under the given key.
		/// </summary>
		public gqDh(IDataProvider ownProvider, GraphBase ownerGraph, System.Object key)
		{
			provider = ownProvider;
			c(ownerGraph, key);
			initDataAcceptor(ownProvider);
		}
		/// <summary> Returns the data acceptor of this provider.
		/// If the own provider is not a data acceptor an InvalidOperationException is thrown.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		public virtual CAMh a()
		{
			if (dataAcceptor == null)
				throw new System.InvalidOperationException("wrapper must be of type DataAcceptor");
			return dataAcceptor;
		}
		
		private void  initDataAcceptor(IDataProvider ownProvider)
		{
			if (ownProvider is IDataAcceptor)
				dataAcceptor = new gqDh.DataAcceptorWrapper(this);
		}
		
		/// <summary> Convenience method that wraps the provider registered at the graph
		/// under the given key with a new edge map based instance.
		/// </summary>
		/// <param name="ownerGraph">the graph that owns the providers.
		/// </param>
		/// <param name="key">the key into the graph
		/// </param>
		public static gqDh b(GraphBase ownerGraph, System.Object key)
		{
			return new gqDh((IDataProvider) ownerGraph.Cjb0(), ownerGraph, key);
		}

		/// <summary> Convenience method that wraps the provider registered at the graph
		/// under the given key with a new node map based instance.
		/// </summary>
		/// <param name="ownerGraph">the graph that owns the providers.
		/// </param>
		/// <param name="key">the key into the graph
		/// </param>
		public static gqDh a(GraphBase ownerGraph, System.Object key)
		{
			return new gqDh((IDataProvider) ownerGraph.IjbT(), ownerGraph, key);
		}
		
		/// <summary> Registers this instance at the graph under the given key.
		/// If a provider is already registered under that key, it becomes the
		/// wrapped provider of this instance.
		/// </summary>
		/// <param name="ownerGraph">the graph that owns the providers.
		/// </param>
		/// <param name="key">the key into the graph
		/// </param>
		/// <exception>  ArgumentException if the key is null.
		/// </exception>
		public virtual void c(GraphBase ownerGraph, System.Object key)
		{
			if (key == null)
				throw new System.ArgumentException("Key must be non-null!");
			
			wrappedProvider = ownerGraph.ijb7(key);
			dataKey = key;
			
			graph = ownerGraph;
			
			if (wrappedProvider != null)
			{
				ownerGraph.Ijbk(key);
				ownerGraph.ujeh(key, this);
			}
			else
				ownerGraph.ujeh(key, provider);
		}

		/// <summary> Removes the registration at the graph and restores the
		/// previously wrapped provider.
		/// </summary>
		/// <exception>  InvalidOperationException if this instance was never registered.
		/// </exception>
		public virtual void b()
		{
			if (dataKey == null)
				throw new System.InvalidOperationException("Provider must have been wrapped previously!");
			
			if (graph.ijb7(dataKey) != null)
				graph.Ijbk(dataKey);
			
			if (wrappedProvider != null)
				graph.ujeh(dataKey, wrappedProvider);
		}
		
		/// <summary> Returns the value for the given object.
		/// Queries the own provider first and then the wrapped provider.
		/// </summary>
		public virtual System.Object Get(System.Object key)
		{
			System.Object result = provider.Get(key);
			if (result != null)
				return result;
			else if (wrappedProvider != null)
				return wrappedProvider.Get(key);
			else
				return null;
		}
		
		/// <summary> Not supported, only object values are supported.
		/// </summary>
		public virtual bool GetBool(System.Object key)
		{
			throw new System.NotSupportedException("Object supported only!");
		}
		/// <summary> Not supported, only object values are supported.
		/// </summary>
		public virtual double GetDouble(System.Object key)
		{
			throw new System.NotSupportedException("Object supported only!");
		}
		
		/// <summary> Not supported, only object values are supported.
		/// </summary>
		public virtual int GetInt(System.Object key)
		{
			throw new System.NotSupportedException("Object supported only!");
		}
		
		/// <summary> Returns the provider wrapped by this instance.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		public virtual IDataProvider c()
		{
			return wrappedProvider;
		}
		/// <summary> Returns the provider that holds the own data.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		public virtual IDataProvider d()
		{
			return provider;
		}
		/// <summary> Removes this instance from the graph and releases the own provider.
		/// </summary>
		public virtual void e()
		{
			b();
			if (provider is NqCc)
				graph.Djb6((NqCc) provider);
			if (provider is XqXT)
				graph.Fjbv((XqXT) provider);
			provider = null;
			wrappedProvider = null;
			graph = null;
		}
		/// <summary> Data acceptor that reads through the chain of its owner
		/// and writes object values to the owner's own provider.
		/// Only object values are supported.
		/// </summary>
		private sealed class DataAcceptorWrapper:CAMh, IDataProvider, IDataAcceptor
		{
			private readonly gqDh owner;
			public DataAcceptorWrapper(gqDh owner)
			{
				this.owner = owner;
			}
			public object Get(System.Object key)
			{
				System.Object own = owner.provider.Get(key);
				if (own != null)
				{
					return own;
				}
				IDataProvider iAMR = owner.wrappedProvider;
				if (iAMR != null)
				{
					System.Object o = iAMR.Get(key);
					if (o != null)
					{
						return o;
					}
				}
				return null;
			}
			
			/// <summary> Int DataProvider implementation.
			/// Currently not supported.
			/// </summary>
			public int GetInt(System.Object key)
			{
				throw new System.InvalidOperationException("Only get(Object) may be used");
			}
			
			public double GetDouble(System.Object key)
			{
				throw new System.InvalidOperationException("Only get(Object) may be used");
			}
			
			public bool GetBool(System.Object key)
			{
				throw new System.InvalidOperationException("Only get(Object) may be used");
			}
			
			public void  Set(System.Object key, System.Object value)
			{
				((IDataAcceptor) owner.provider).Set(key, value);
			}
			
			public void  SetInt(System.Object key, int value)
			{
				throw new System.InvalidOperationException("Only set(Object) may be used");
			}
			
			public void  SetDouble(System.Object key, double value)
			{
				throw new System.InvalidOperationException("Only set(Object) may be used");
			}
			
			public void  SetBool(System.Object key, bool value)
			{
				throw new System.InvalidOperationException("Only set(Object) may be used");
			}
		}
	}
}
