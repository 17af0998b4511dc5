using System;

namespace zaldaNia.jalsaTro.Algorithms.Util
{
	/// <summary>
	/// Creates node maps for the algorithms of this namespace.
	/// </summary>
	public static class MapFactory
	{
		/// <summary>
		/// A node map backed by the given array: a node's value is the element at its index, so the
		/// array must be as long as the graph has nodes.
		/// </summary>
		public static INodeMap CreateIndexNodeMap(int[] data)
		{
			return new IntIndexNodeMap(data);
		}

		/// <summary>An edge map backed by the given array, as the node map above: an edge's value is the element at its index.</summary>
		public static IEdgeMap CreateIndexEdgeMap(int[] data)
		{
			return new IntIndexNodeMap(data);
		}

		/// <summary>A node map of bools backed by the given array, as the int array above.</summary>
		public static INodeMap CreateIndexNodeMap(bool[] data)
		{
			return new BoolIndexNodeMap(data);
		}

		/// <summary>An edge map of bools backed by the given array, as the node map above.</summary>
		public static IEdgeMap CreateIndexEdgeMap(bool[] data)
		{
			return new BoolIndexNodeMap(data);
		}

		/// <summary>A node map backed by the given array of objects, ints or doubles, as the index maps above.</summary>
		public static INodeMap CreateNodeMap(Array data)
		{
			return new ArrayIndexMap(data);
		}

		/// <summary>An edge map backed by the given array, as the node map above.</summary>
		public static IEdgeMap CreateEdgeMap(Array data)
		{
			return new ArrayIndexMap(data);
		}

		/// <summary>A node map kept in a hash table, for nodes of any graph.</summary>
		public static INodeMap CreateHashedNodeMap()
		{
			return new Graph.ItemMap();
		}

		/// <summary>An edge map kept in a hash table, for edges of any graph.</summary>
		public static IEdgeMap CreateHashedEdgeMap()
		{
			return new Graph.ItemMap();
		}

		/// <summary>A map of values of any item, kept in a hash table.</summary>
		public static DoubleDataProvider CreateHashedDataMap()
		{
			return new Graph.ItemMap();
		}

		/// <summary>A data provider that gives the values the given map holds.</summary>
		public static IDataAccessor CreateDataProvider(zaldaNia.jalsaTro.Util.DataMap map)
		{
			return new DataMapProvider(map);
		}

		private sealed class DataMapProvider : DataProviderBase
		{
			private readonly zaldaNia.jalsaTro.Util.DataMap map;

			internal DataMapProvider(zaldaNia.jalsaTro.Util.DataMap map)
			{
				this.map = map;
			}

			public override object Get(object dataHolder)
			{
				return map.Get(dataHolder);
			}
		}

		private sealed class ArrayIndexMap : INodeMap, IEdgeMap
		{
			private readonly Array data;

			internal ArrayIndexMap(Array data)
			{
				this.data = data;
			}

			public object Get(object item)
			{
				return data.GetValue(IntIndexNodeMap.IndexOf(item));
			}

			public void Set(object item, object value)
			{
				data.SetValue(value, IntIndexNodeMap.IndexOf(item));
			}

			public bool GetBool(object item)
			{
				return Convert.ToBoolean(Get(item));
			}

			public void SetBool(object item, bool value)
			{
				Set(item, value);
			}

			public int GetInt(object item)
			{
				return Convert.ToInt32(Get(item));
			}

			public void SetInt(object item, int value)
			{
				Set(item, value);
			}

			public double GetDouble(object item)
			{
				return Convert.ToDouble(Get(item));
			}

			public void SetDouble(object item, double value)
			{
				Set(item, value);
			}
		}

		private sealed class BoolIndexNodeMap : INodeMap, IEdgeMap
		{
			private readonly bool[] data;

			internal BoolIndexNodeMap(bool[] data)
			{
				this.data = data;
			}

			public object Get(object node)
			{
				return data[IntIndexNodeMap.IndexOf(node)];
			}

			public void Set(object node, object value)
			{
				data[IntIndexNodeMap.IndexOf(node)] = (bool) value;
			}

			public bool GetBool(object node)
			{
				return data[IntIndexNodeMap.IndexOf(node)];
			}

			public void SetBool(object node, bool value)
			{
				data[IntIndexNodeMap.IndexOf(node)] = value;
			}

			public int GetInt(object node)
			{
				throw new NotSupportedException();
			}

			public void SetInt(object node, int value)
			{
				throw new NotSupportedException();
			}

			public double GetDouble(object node)
			{
				throw new NotSupportedException();
			}

			public void SetDouble(object node, double value)
			{
				throw new NotSupportedException();
			}
		}

		private sealed class IntIndexNodeMap : INodeMap, IEdgeMap
		{
			private readonly int[] data;

			internal IntIndexNodeMap(int[] data)
			{
				this.data = data;
			}

			internal static int IndexOf(object item)
			{
				return item is Node node ? node.Index : ((Edge) item).Index;
			}

			public object Get(object node)
			{
				return data[IndexOf(node)];
			}

			public void Set(object node, object value)
			{
				data[IndexOf(node)] = (int) value;
			}

			public int GetInt(object node)
			{
				return data[IndexOf(node)];
			}

			public void SetInt(object node, int value)
			{
				data[IndexOf(node)] = value;
			}

			public double GetDouble(object node)
			{
				throw new NotSupportedException();
			}

			public void SetDouble(object node, double value)
			{
				throw new NotSupportedException();
			}

			public bool GetBool(object node)
			{
				throw new NotSupportedException();
			}

			public void SetBool(object node, bool value)
			{
				throw new NotSupportedException();
			}
		}
	}
}
