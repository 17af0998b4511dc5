/*
 * Builds IDataAccessor views that read graph data for nodes and edges. The edge and node providers
 * look up caller-supplied arrays by the element's Index, so each array needs one slot per edge or
 * node. Any array that was not supplied is stored as null. The constant, endpoint and negated
 * providers wrap either one value or another accessor. The endpoint provider turns an edge into
 * its source or target node and then asks node data. DataProviderSwapper registers providers on a
 * Graph and records the ones it replaced, so RestoreProviders can put them back.
 */
namespace zaldaNia.jalsaTro.Algorithms.Util
{
	using System;
	
	public class DataProviderFactory
	{
		/// <summary>
		/// Reads the slot at the edge's Index in whichever typed array was supplied. The argument
		/// must be an Edge, or the cast throws InvalidCastException. If a getter's array was passed
		/// as null, calling that getter throws NullReferenceException.
		/// </summary>
		internal class EdgeDataProvider : IDataAccessor
		{
			internal double[] doubleValues;
			internal int[] intValues;
			internal bool[] boolValues;
			internal object[] objectValues;
			
			internal EdgeDataProvider(double[] doubleData, int[] intData, bool[] boolData, object[] objectData)
			{
				this.doubleValues = doubleData;
				this.intValues = intData;
				this.boolValues = boolData;
				this.objectValues = objectData;
			}
			
			public virtual double GetDouble(object o)
			{
				Edge e = (Edge) o;
				return doubleValues[e.Index];
			}
			
			public virtual int GetInt(object o)
			{
				Edge e = (Edge) o;
				return intValues[e.Index];
			}
			
			public virtual bool GetBool(object o)
			{
				Edge e = (Edge) o;
				return boolValues[e.Index];
			}
			
			public virtual object Get(object o)
			{
				Edge e = (Edge) o;
				return objectValues[e.Index];
			}
		}

		/// <summary>
		/// Each single-array overload fills only one typed slot. For example, with new
		/// double[]{1.5, 2.0}, GetDouble on an edge with Index 1 returns 2.0. GetInt, GetBool and
		/// Get on that provider would index null arrays.
		/// </summary>
		public static IDataAccessor CreateEdgeDataProvider(double[] data)
		{
			return new EdgeDataProvider(data, null, null, null);
		}

		public static IDataAccessor CreateEdgeDataProvider(int[] data)
		{
			return new EdgeDataProvider(null, data, null, null);
		}

		public static IDataAccessor CreateEdgeDataProvider(bool[] data)
		{
			return new EdgeDataProvider(null, null, data, null);
		}

		public static IDataAccessor CreateEdgeDataProvider(object[] data)
		{
			return new EdgeDataProvider(null, null, null, data);
		}

		/// <summary>
		/// Any of the four arrays may be null, as long as the matching getter is never called.
		/// </summary>
		public static IDataAccessor CreateEdgeDataProvider(double[] doubleData, int[] intData, bool[] boolData,
		                                                  object[] objectData)
		{
			return new EdgeDataProvider(doubleData, intData, boolData, objectData);
		}

		public static IDataAccessor CreateNodeDataProvider(double[] data)
		{
			return new NodeDataProvider(data, null, null, null);
		}

		public static IDataAccessor CreateNodeDataProvider(int[] data)
		{
			return new NodeDataProvider(null, data, null, null);
		}

		public static IDataAccessor CreateNodeDataProvider(bool[] data)
		{
			return new NodeDataProvider(null, null, data, null);
		}

		public static IDataAccessor CreateNodeDataProvider(object[] data)
		{
			return new NodeDataProvider(null, null, null, data);
		}

		public static IDataAccessor CreateNodeDataProvider(double[] doubleData, int[] intData, bool[] boolData,
		                                                  object[] objectData)
		{
			return new NodeDataProvider(doubleData, intData, boolData, objectData);
		}

		/// <summary>
		/// Works like EdgeDataProvider, but it casts to Node and indexes by the node's Index.
		/// </summary>
		internal class NodeDataProvider : IDataAccessor
		{
			internal double[] doubleValues;
			internal int[] intValues;
			internal bool[] boolValues;
			internal object[] objectValues;
			
			internal NodeDataProvider(double[] doubleData, int[] intData, bool[] boolData, object[] objectData)
			{
				this.doubleValues = doubleData;
				this.intValues = intData;
				this.boolValues = boolData;
				this.objectValues = objectData;
			}
			
			public virtual double GetDouble(object o)
			{
				Node n = (Node) o;
				return doubleValues[n.Index];
			}
			
			public virtual int GetInt(object o)
			{
				Node n = (Node) o;
				return intValues[n.Index];
			}
			
			public virtual bool GetBool(object o)
			{
				Node n = (Node) o;
				return boolValues[n.Index];
			}
			
			public virtual object Get(object o)
			{
				Node n = (Node) o;
				return objectValues[n.Index];
			}
		}

		public static IDataAccessor CreateConstantDataProvider(object data)
		{
			return new ConstantDataProvider(data);
		}

		/// <summary>
		/// Ignores the key and answers every lookup from the same value. The typed getters convert
		/// that value with System.Convert, so a constant of 2.7 gives 3 from GetInt. A null
		/// constant gives 0 from GetDouble and GetInt and false from GetBool.
		/// </summary>
		internal class ConstantDataProvider : DataAccessor
		{
			private object constant;
			internal ConstantDataProvider(object value)
			{
				this.constant = value;
			}

			public override object Get(object key)
			{
				return constant;
			}

			public override double GetDouble(object key)
			{
				return System.Convert.ToDouble(this.constant);
			}

			public override int GetInt(object key)
			{
				return System.Convert.ToInt32(this.constant);
			}

			public override bool GetBool(object key)
			{
				return System.Convert.ToBoolean(this.constant);
			}
		}

		public static IDataAccessor CreateSourceDataProvider(IDataAccessor nodeData)
		{
			return new EndpointDataProvider(nodeData, true);
		}

		public static IDataAccessor CreateTargetDataProvider(IDataAccessor nodeData)
		{
			return new EndpointDataProvider(nodeData, false);
		}

		/// <summary>
		/// Turns an edge-keyed lookup into a node-keyed one. If useSource is true, an edge from a
		/// to b reads a's value from the inner accessor; otherwise it reads b's.
		/// </summary>
		internal class EndpointDataProvider : IDataAccessor
		{
			internal IDataAccessor inner;
			
			internal bool useSource;
			
			internal EndpointDataProvider(IDataAccessor nodeData, bool source)
			{
				this.inner = nodeData;
				
				this.useSource = source;
			}
			
			
			public virtual object Get(object o)
			{
				IDataAccessor nodeData = this.inner;
				
				// Each of the four getters makes this same source-or-target choice, so the
				// argument must always be an Edge.
				Node node;
				if (!this.useSource)
					node = ((Edge)(o)).Target;
				else
					node = ((Edge)(o)).Source;
				return nodeData.Get(node);
			}
			
			public virtual bool GetBool(object o)
			{
				IDataAccessor nodeData = this.inner;
				Node node;
				if (!this.useSource)
					node = ((Edge)(o)).Target;
				else
					node = ((Edge)(o)).Source;
				return nodeData.GetBool(node);
			}
			
			public virtual int GetInt(object o)
			{
				IDataAccessor nodeData = this.inner;
				Node node;
				if (!this.useSource)
					node = ((Edge)(o)).Target;
				else
					node = ((Edge)(o)).Source;
				return nodeData.GetInt(node);
			}
			
			public virtual double GetDouble(object o)
			{
				IDataAccessor nodeData = this.inner;
				Node node;
				if (!this.useSource)
					node = ((Edge)(o)).Target;
				else
					node = ((Edge)(o)).Source;
				return nodeData.GetDouble(node);
			}
		}

		public static IDataAccessor CreateNegatedDataProvider(IDataAccessor data)
		{
			return new NegatedDataProvider(data);
		}

		/// <summary>
		/// Only GetBool is sent to the wrapped accessor, and its result is inverted. A wrapped true
		/// reads as false.
		/// </summary>
		internal class NegatedDataProvider : DataAccessor
		{
			internal IDataAccessor inner;
			internal NegatedDataProvider(IDataAccessor data)
			{
				inner = data;
			}

			public override bool GetBool(object o)
			{
				return !inner.GetBool(o);
			}
		}

		/// <summary>
		/// Temporarily replaces the data providers registered at a graph.
		/// The replaced data providers can be restored later.
		/// </summary>
		public class DataProviderSwapper
		{
			readonly Graph graph;
			/// <summary>
			/// Holds SavedProvider entries, newest first. Each one pairs a key with the provider
			/// that was registered before the swap.
			/// </summary>
			internal DoublyLinkedList savedProviders;
			public DataProviderSwapper(Graph graph)
			{
				this.graph = graph;
				this.savedProviders = new DoublyLinkedList();
			}
			
			/// <summary>
			/// Registers a new data provider for the given key. The data provider that was
			/// registered before can be restored using <see cref="RestoreProviders"/>.
			/// </summary>
			public virtual void SetProvider(object dataProviderKey, IDataAccessor newDataProvider)
			{
				// Saves the provider that was current before this call, which may be null, at the
				// head of the list. Setting the same key twice records two entries.
				this.savedProviders.AddFirst(new SavedProvider(dataProviderKey, graph.GetDataProvider(dataProviderKey)));
				// This runs after the current provider has been saved; in the other order, the
				// saved entry would be the new provider instead of the old one.
				graph.AddDataProvider(dataProviderKey, newDataProvider);
			}

			/// <summary>
			/// Restores the data providers that were replaced using <see cref="SetProvider"/>.
			/// </summary>
			public virtual void RestoreProviders()
			{
				zaldaNia.jalsaTro.Util.IIterator it = savedProviders.GetIterator();
				// SetProvider saves at the head, so entries are replayed newest first. If a key was
				// set more than once, the oldest entry is applied last, so the provider registered
				// before the first SetProvider comes back.
				while (it.HasNext)
				{
					SavedProvider p = (SavedProvider) it.Next();
					// The key is removed before any re-add. A key that had no provider before the
					// swap (a saved null) therefore ends up unregistered instead of keeping the
					// swapped-in provider.
					graph.RemoveDataProvider(p.key);
					if (p.provider != null)
					{
						graph.AddDataProvider(p.key, p.provider);
					}
				}
				// Emptying the list lets the swapper be used again. Without it, a later
				// RestoreProviders would replay old entries over providers registered in the
				// meantime.
				this.savedProviders.Clear();
			}

			/// <summary>
			/// A single record of one replaced registration. Its provider is null when the key had
			/// no provider before SetProvider.
			/// </summary>
			internal class SavedProvider
			{
				internal object key;
				internal IDataAccessor provider;
				internal SavedProvider(object key, IDataAccessor provider)
				{
					this.key = key;
					this.provider = provider;
				}
			}
		}
	}
}
