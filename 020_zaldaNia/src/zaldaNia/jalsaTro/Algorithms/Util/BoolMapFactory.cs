using System;

namespace zaldaNia.jalsaTro.Algorithms.Util
{
	/// <summary>
	/// Creates node and edge maps of flags backed by an array: an item's flag is the element at its index,
	/// so the array must be as long as the graph has nodes or edges.
	/// </summary>
	public static class BoolMapFactory
	{
		public static INodeMap CreateNodeMap(bool[] data)
		{
			return new BoolIndexMap(data, item => ((Node) item).Index);
		}

		public static IEdgeMap CreateEdgeMap(bool[] data)
		{
			return new BoolIndexMap(data, item => ((Edge) item).Index);
		}

		private sealed class BoolIndexMap : INodeMap, IEdgeMap
		{
			private readonly bool[] data;
			private readonly Func<object, int> indexOf;

			internal BoolIndexMap(bool[] data, Func<object, int> indexOf)
			{
				this.data = data;
				this.indexOf = indexOf;
			}

			public object Get(object item)
			{
				return data[indexOf(item)];
			}

			public void Set(object item, object value)
			{
				data[indexOf(item)] = (bool) value;
			}

			public bool GetBool(object item)
			{
				return data[indexOf(item)];
			}

			public void SetBool(object item, bool value)
			{
				data[indexOf(item)] = value;
			}

			public int GetInt(object item)
			{
				throw new NotSupportedException();
			}

			public void SetInt(object item, int value)
			{
				throw new NotSupportedException();
			}

			public double GetDouble(object item)
			{
				throw new NotSupportedException();
			}

			public void SetDouble(object item, double value)
			{
				throw new NotSupportedException();
			}
		}
	}
}
