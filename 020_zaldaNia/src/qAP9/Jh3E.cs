namespace qAP9
{
	using System;
	
	
	using zaldaNia.Algorithms;
	
	public static class Jh3E
	{
		[NotNull]
		public static IAMR Dh3e([NotNull] double[] data)
		{
			return new EdgeArrayDataProvider(data, null, null, null);
		}
		
		[NotNull]
		public static IAMR fh32([NotNull] int[] data)
		{
			return new EdgeArrayDataProvider(null, data, null, null);
		}
		
		[NotNull]
		public static IAMR Kh3b([NotNull] bool[] data)
		{
			return new EdgeArrayDataProvider(null, null, data, null);
		}
		
		[NotNull]
		public static IAMR lh3i([NotNull] object[] data)
		{
			return new EdgeArrayDataProvider(null, null, null, data);
		}
		
		[NotNull]
		public static IAMR Dh3M([CanBeNull] double[] doubleData, [CanBeNull] int[] intData, [CanBeNull] bool[] boolData, [CanBeNull] object[] objectData)
		{
			return new EdgeArrayDataProvider(doubleData, intData, boolData, objectData);
		}
		
		[NotNull]
		public static IAMR Bh3N([NotNull] double[] data)
		{
			return new NodeArrayDataProvider(data, null, null, null);
		}
		
		[NotNull]
		public static IAMR uh37([NotNull] int[] data)
		{
			return new NodeArrayDataProvider(null, data, null, null);
		}
		
		[NotNull]
		public static IAMR Vh3k([NotNull] bool[] data)
		{
			return new NodeArrayDataProvider(null, null, data, null);
		}
		
		[NotNull]
		public static IAMR Th3c([NotNull] object[] data)
		{
			return new NodeArrayDataProvider(null, null, null, data);
		}
		
		[NotNull]
		public static IAMR zh3d([CanBeNull] double[] doubleData, [CanBeNull] int[] intData, [CanBeNull] bool[] boolData, [CanBeNull] object[] objectData)
		{
			return new NodeArrayDataProvider(doubleData, intData, boolData, objectData);
		}
		
		[NotNull]
		public static IAMR oh3x([NotNull] object data)
		{
			return new ConstantDataProvider(data);
		}
		
		[NotNull]
		public static IAMR zh3g([NotNull] IAMR nodeData)
		{
			return new EdgeEndDataProvider(nodeData, true);
		}
		
		[NotNull]
		public static IAMR bh35([NotNull] IAMR nodeData)
		{
			return new EdgeEndDataProvider(nodeData, false);
		}
		
		[NotNull]
		public static IAMR nh3o([NotNull] IAMR data)
		{
			return new InverseDataProvider(data);
		}
		
		internal class EdgeArrayDataProvider: IAMR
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
			
			public virtual double yjEk(object dataHolder)
			{
				return doubleData[((zaldaNia.Algorithms.Edge) dataHolder).nAyb()];
			}
			
			public virtual int FjE7(object dataHolder)
			{
				return intData[((zaldaNia.Algorithms.Edge) dataHolder).nAyb()];
			}
			
			public virtual bool VjEc(object dataHolder)
			{
				return boolData[((zaldaNia.Algorithms.Edge) dataHolder).nAyb()];
			}
			
			public virtual object sjEN(object dataHolder)
			{
				return objectData[((zaldaNia.Algorithms.Edge) dataHolder).nAyb()];
			}
		}
		
		internal class ConstantDataProvider: tA3v
		{
			private object value;
			
			internal ConstantDataProvider(object value)
			{
				this.value = value;
			}
			
			public override object sjEN(object dataHolder)
			{
				return value;
			}
			
			public override double yjEk(object dataHolder)
			{
				return gqw7.f((System.IConvertible) value);
			}
			
			public override int FjE7(object dataHolder)
			{
				return gqw7.b((System.IConvertible) value);
			}
			
			public override bool VjEc(object dataHolder)
			{
				return gqw7.Vqwk((System.IConvertible) (bool?) value);
			}
		}
		
		internal class NodeArrayDataProvider: IAMR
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
			
			public virtual double yjEk(object dataHolder)
			{
				return doubleData[((rAp6) dataHolder).mApJ()];
			}
			
			public virtual int FjE7(object dataHolder)
			{
				return intData[((rAp6) dataHolder).mApJ()];
			}
			
			public virtual bool VjEc(object dataHolder)
			{
				return boolData[((rAp6) dataHolder).mApJ()];
			}
			
			public virtual object sjEN(object dataHolder)
			{
				return objectData[((rAp6) dataHolder).mApJ()];
			}
		}
		
		internal class InverseDataProvider: tA3v
		{
			internal IAMR inner;
			
			internal InverseDataProvider(IAMR inner)
			{
				this.inner = inner;
			}
			
			public override bool VjEc(object dataHolder)
			{
				return !inner.VjEc(dataHolder);
			}
		}
		
		internal class EdgeEndDataProvider: IAMR
		{
			internal IAMR nodeData;
			
			internal bool useSource;
			
			internal EdgeEndDataProvider(IAMR nodeData, bool useSource)
			{
				this.nodeData = nodeData;
				this.useSource = useSource;
			}
			
			public virtual object sjEN(object dataHolder)
			{
				return nodeData.sjEN(GetEnd(dataHolder));
			}
			
			public virtual bool VjEc(object dataHolder)
			{
				return nodeData.VjEc(GetEnd(dataHolder));
			}
			
			public virtual int FjE7(object dataHolder)
			{
				return nodeData.FjE7(GetEnd(dataHolder));
			}
			
			public virtual double yjEk(object dataHolder)
			{
				return nodeData.yjEk(GetEnd(dataHolder));
			}
			
			private rAp6 GetEnd(object dataHolder)
			{
				zaldaNia.Algorithms.Edge edge = (zaldaNia.Algorithms.Edge) dataHolder;
				return useSource ? edge.Source : edge.Target;
			}
		}
		
		public class Ih3y
		{
			private readonly zaldaNia.Algorithms.Graph graph;
			
			internal qqOh backups;

            public Ih3y([NotNull] zaldaNia.Algorithms.Graph graph)
            {
                this.graph = graph;
                this.backups = new qqOh();
            }
			
			public virtual void ujeh([NotNull] object dataProviderKey, [NotNull] IAMR newDataProvider)
			{
				backups.Add(new ProviderBackup(dataProviderKey, graph.ijb7(dataProviderKey)));
				graph.ujeh(dataProviderKey, newDataProvider);
			}
			
			public virtual void jY6F()
			{
				uV1w iterator = backups.b();
				while (iterator.fh())
				{
					ProviderBackup backup = (ProviderBackup) iterator.qjo3();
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
				
				internal IAMR Provider;
				
				internal ProviderBackup(object key, IAMR provider)
				{
					this.Key = key;
					this.Provider = provider;
				}
			}
		}
	}
}
