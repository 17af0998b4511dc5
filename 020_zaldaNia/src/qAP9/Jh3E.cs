/*
 * Builds IDataProvider objects that answer lookups for graph elements. Values can come from arrays
 * indexed by an edge's or node's index, from one constant, from a node provider read at an edge's
 * source or target, or from negating a boolean provider. The array providers hold up to four typed
 * arrays, and each getter reads only its own array, so a getter whose array was passed as null
 * throws. Ih3y swaps providers registered on a graph under a key and later puts the old ones back.
 */
namespace qAP9
{
	using System;
	
	
	using zaldaNia.Algorithms;
	
	public static class Jh3E
	{
		/// <summary>
		/// The value for an edge is data[edge.nAyb()], so the array must be longer than the largest
		/// edge index.
		/// </summary>
		[NotNull]
		public static IDataProvider Dh3e([NotNull] double[] data)
		{
			return new EdgeArrayDataProvider(data, null, null, null);
		}
		
		[NotNull]
		public static IDataProvider fh32([NotNull] int[] data)
		{
			return new EdgeArrayDataProvider(null, data, null, null);
		}
		
		[NotNull]
		public static IDataProvider Kh3b([NotNull] bool[] data)
		{
			return new EdgeArrayDataProvider(null, null, data, null);
		}
		
		[NotNull]
		public static IDataProvider lh3i([NotNull] object[] data)
		{
			return new EdgeArrayDataProvider(null, null, null, data);
		}
		
		[NotNull]
		public static IDataProvider Dh3M([CanBeNull] double[] doubleData, [CanBeNull] int[] intData, [CanBeNull] bool[] boolData, [CanBeNull] object[] objectData)
		{
			return new EdgeArrayDataProvider(doubleData, intData, boolData, objectData);
		}
		
		/// <summary>
		/// The value for a node is data[node.mApJ()].
		/// </summary>
		[NotNull]
		public static IDataProvider Bh3N([NotNull] double[] data)
		{
			return new NodeArrayDataProvider(data, null, null, null);
		}
		
		[NotNull]
		public static IDataProvider uh37([NotNull] int[] data)
		{
			return new NodeArrayDataProvider(null, data, null, null);
		}
		
		[NotNull]
		public static IDataProvider Vh3k([NotNull] bool[] data)
		{
			return new NodeArrayDataProvider(null, null, data, null);
		}
		
		[NotNull]
		public static IDataProvider Th3c([NotNull] object[] data)
		{
			return new NodeArrayDataProvider(null, null, null, data);
		}
		
		[NotNull]
		public static IDataProvider zh3d([CanBeNull] double[] doubleData, [CanBeNull] int[] intData, [CanBeNull] bool[] boolData, [CanBeNull] object[] objectData)
		{
			return new NodeArrayDataProvider(doubleData, intData, boolData, objectData);
		}
		
		/// <summary>
		/// Returns the same object for every element.
		/// </summary>
		[NotNull]
		public static IDataProvider oh3x([NotNull] object data)
		{
			return new ConstantDataProvider(data);
		}
		
		/// <summary>
		/// Reads nodeData at each edge's source; bh35 reads it at the target.
		/// </summary>
		[NotNull]
		public static IDataProvider zh3g([NotNull] IDataProvider nodeData)
		{
			return new EdgeEndDataProvider(nodeData, true);
		}
		
		[NotNull]
		public static IDataProvider bh35([NotNull] IDataProvider nodeData)
		{
			return new EdgeEndDataProvider(nodeData, false);
		}
		
		/// <summary>
		/// Negates the GetBool result of data; only GetBool is redefined.
		/// </summary>
		[NotNull]
		public static IDataProvider nh3o([NotNull] IDataProvider data)
		{
			return new InverseDataProvider(data);
		}
		
		/// <summary>
		/// dataHolder must be an Edge, otherwise the cast throws InvalidCastException.
		/// </summary>
		internal class EdgeArrayDataProvider: IDataProvider
		{
			internal double[] doubleData;
			
			internal int[] intData;
			
			internal bool[] boolData;
			
			internal object[] objectData;
			
			internal EdgeArrayDataProvider(double[] doubleData, int[] intData, bool[] boolData, object[] objectData)
			{
				this.doubleData = doubleData;
				this.intData = intData;
				this.boolData = boolData;
				this.objectData = objectData;
			}
			
			public virtual double GetDouble(object dataHolder)
			{
				return doubleData[((zaldaNia.Algorithms.Edge) dataHolder).nAyb()];
			}
			
			public virtual int GetInt(object dataHolder)
			{
				return intData[((zaldaNia.Algorithms.Edge) dataHolder).nAyb()];
			}
			
			public virtual bool GetBool(object dataHolder)
			{
				return boolData[((zaldaNia.Algorithms.Edge) dataHolder).nAyb()];
			}
			
			public virtual object Get(object dataHolder)
			{
				return objectData[((zaldaNia.Algorithms.Edge) dataHolder).nAyb()];
			}
		}
		
		internal class ConstantDataProvider: DataProviderBase
		{
			private object value;
			
			internal ConstantDataProvider(object value)
			{
				this.value = value;
			}
			
			public override object Get(object dataHolder)
			{
				return value;
			}
			
			/// <summary>
			/// The value must implement IConvertible or the cast throws. gqw7 does the conversion
			/// itself.
			/// </summary>
			public override double GetDouble(object dataHolder)
			{
				return gqw7.f((System.IConvertible) value);
			}
			
			public override int GetInt(object dataHolder)
			{
				return gqw7.b((System.IConvertible) value);
			}
			
			/// <summary>
			/// The value is cast to bool? first, so it must be a boxed bool or null.
			/// </summary>
			public override bool GetBool(object dataHolder)
			{
				return gqw7.Vqwk((System.IConvertible) (bool?) value);
			}
		}
		
		/// <summary>
		/// Works like EdgeArrayDataProvider, but needs an rAp6 and indexes by its mApJ().
		/// </summary>
		internal class NodeArrayDataProvider: IDataProvider
		{
			internal double[] doubleData;
			
			internal int[] intData;
			
			internal bool[] boolData;
			
			internal object[] objectData;
			
			internal NodeArrayDataProvider(double[] doubleData, int[] intData, bool[] boolData, object[] objectData)
			{
				this.doubleData = doubleData;
				this.intData = intData;
				this.boolData = boolData;
				this.objectData = objectData;
			}
			
			public virtual double GetDouble(object dataHolder)
			{
				return doubleData[((rAp6) dataHolder).mApJ()];
			}
			
			public virtual int GetInt(object dataHolder)
			{
				return intData[((rAp6) dataHolder).mApJ()];
			}
			
			public virtual bool GetBool(object dataHolder)
			{
				return boolData[((rAp6) dataHolder).mApJ()];
			}
			
			public virtual object Get(object dataHolder)
			{
				return objectData[((rAp6) dataHolder).mApJ()];
			}
		}
		
		/// <summary>
		/// The remaining getters come from DataProviderBase.
		/// </summary>
		internal class InverseDataProvider: DataProviderBase
		{
			internal IDataProvider inner;
			
			internal InverseDataProvider(IDataProvider inner)
			{
				this.inner = inner;
			}
			
			public override bool GetBool(object dataHolder)
			{
				return !inner.GetBool(dataHolder);
			}
		}
		
		internal class EdgeEndDataProvider: IDataProvider
		{
			internal IDataProvider nodeData;
			
			internal bool useSource;
			
			internal EdgeEndDataProvider(IDataProvider nodeData, bool useSource)
			{
				this.nodeData = nodeData;
				this.useSource = useSource;
			}
			
			public virtual object Get(object dataHolder)
			{
				return nodeData.Get(GetEnd(dataHolder));
			}
			
			public virtual bool GetBool(object dataHolder)
			{
				return nodeData.GetBool(GetEnd(dataHolder));
			}
			
			public virtual int GetInt(object dataHolder)
			{
				return nodeData.GetInt(GetEnd(dataHolder));
			}
			
			public virtual double GetDouble(object dataHolder)
			{
				return nodeData.GetDouble(GetEnd(dataHolder));
			}
			
			/// <summary>
			/// Picks the source when useSource is true and the target otherwise.
			/// </summary>
			private rAp6 GetEnd(object dataHolder)
			{
				zaldaNia.Algorithms.Edge edge = (zaldaNia.Algorithms.Edge) dataHolder;
				return useSource ? edge.Source : edge.Target;
			}
		}
		
		/// <summary>
		/// Replaces providers registered on a graph and remembers each previous one, so that jY6F
		/// can undo all replacements at once.
		/// </summary>
		public class Ih3y
		{
			private readonly zaldaNia.Algorithms.Graph graph;
			
			internal qqOh backups;

            public Ih3y([NotNull] zaldaNia.Algorithms.Graph graph)
            {
                this.graph = graph;
                this.backups = new qqOh();
            }
			
			/// <summary>
			/// Saves the provider currently under the key, which may be null, before registering
			/// the new one.
			/// </summary>
			public virtual void ujeh([NotNull] object dataProviderKey, [NotNull] IDataProvider newDataProvider)
			{
				backups.Add(new ProviderBackup(dataProviderKey, graph.ijb7(dataProviderKey)));
				graph.ujeh(dataProviderKey, newDataProvider);
			}
			
			/// <summary>
			/// Undoes the saved replacements in the order backups returns them, then clears the
			/// list. Example: replacing key K that held P saves (K, P); jY6F removes K and
			/// registers P again. A key that held nothing is only removed.
			/// </summary>
			public virtual void jY6F()
			{
				IIterator iterator = backups.b();
				while (iterator.HasNext())
				{
					ProviderBackup backup = (ProviderBackup) iterator.Next();
					graph.Ijbk(backup.Key);
					if (backup.Provider != null)
					{
						graph.ujeh(backup.Key, backup.Provider);
					}
				}
				backups.Clear();
			}
			
			internal class ProviderBackup
			{
				internal object Key;
				
				internal IDataProvider Provider;
				
				internal ProviderBackup(object key, IDataProvider provider)
				{
					this.Key = key;
					this.Provider = provider;
				}
			}
		}
	}
}
