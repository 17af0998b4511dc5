namespace qAP9
{
	using System;

	/// <summary>This class provides static methods that create maps and collections on top of arrays,
	/// dictionaries and data models.</summary>
	public static class uhOT
	{
		/// <summary>
		/// Creates a dictionary that holds the given entries.
		/// </summary>
		/// <param name="entries">the entries to add, may be <code>null</code></param>
		/// <returns>a new dictionary instance</returns>
		[NotNull]
		public static System.Collections.Generic.IDictionary<TKey, TValue> QhO0<TKey, TValue>([CanBeNull] System.Collections.Generic.ICollection<System.Collections.Generic.KeyValuePair<TKey, TValue>> entries = null)
		{
			var result = new Bqwq();
			if (entries != null)
				foreach (var entry in entries)
					result.r4(entry.Key, entry.Value);
			return (System.Collections.Generic.IDictionary<TKey, TValue>) (object) result;
		}

		/// <summary>
		/// Creates a collection for the items.
		/// </summary>
		/// <remarks>
		/// If <code>items</code> already is a collection of objects it is wrapped, otherwise
		/// the items are copied into a new collection.
		/// </remarks>
		/// <param name="items">the items for the collection, may be <code>null</code></param>
		/// <returns>a collection instance for the items</returns>
		[NotNull]
		public static System.Collections.Generic.ICollection<T> VhO6<T>([CanBeNull] System.Collections.Generic.IEnumerable<T> items = null)
		{
			if ((items is System.Collections.Generic.ICollection<object>))
				return (System.Collections.Generic.ICollection<T>) (object) new oqwb((System.Collections.Generic.ICollection<object>) (object) items);
			var result = new oqwb();
			if ((items != null)) result.rx(items);
			return (System.Collections.Generic.ICollection<T>) (object) result;
		}

		/// <summary>
		/// Creates a node map that stores <code>double</code> values in the given array, indexed by node index.
		/// </summary>
		[NotNull]
		public static NqCc JhOv([NotNull] double[] data)
		{
			return new uhOT.NodeArrayMap(data, null, null, null);
		}

		/// <summary>
		/// Creates a node map that stores <code>int</code> values in the given array, indexed by node index.
		/// </summary>
		[NotNull]
		public static NqCc lhOB([NotNull] int[] data)
		{
			return new uhOT.NodeArrayMap(null, data, null, null);
		}

		/// <summary>
		/// Creates a node map that stores <code>bool</code> values in the given array, indexed by node index.
		/// </summary>
		[NotNull]
		public static NqCc EhOE([NotNull] bool[] data)
		{
			return new uhOT.NodeArrayMap(null, null, data, null);
		}

		/// <summary>
		/// Creates a node map that stores object values in the given array, indexed by node index.
		/// </summary>
		[NotNull]
		public static NqCc WhOe([NotNull] object[] data)
		{
			return new uhOT.NodeArrayMap(null, null, null, data);
		}

		/// <summary>
		/// Creates a node map on top of the given arrays, indexed by node index.
		/// </summary>
		/// <remarks>
		/// Accessing a value type whose array is <code>null</code> throws a <see cref="System.NotSupportedException"/>.
		/// </remarks>
		/// <param name="doubleData">the elements to be wrapped for <code>double</code> values</param>
		/// <param name="intData">the elements to be wrapped for <code>int</code> values</param>
		/// <param name="boolData">the elements to be wrapped for <code>bool</code> values</param>
		/// <param name="objectData">the elements to be wrapped for <code>Object</code> values</param>
		/// <returns>a node map instance that represents the data</returns>
		[NotNull]
		public static NqCc ChO2([NotNull] double[] doubleData, [NotNull] int[] intData, [NotNull] bool[] boolData, [NotNull] object[] objectData)
		{
			return new uhOT.NodeArrayMap(doubleData, intData, boolData, objectData);
		}

		/// <summary>
		/// Creates an edge map that stores <code>double</code> values in the given array, indexed by edge index.
		/// </summary>
		[NotNull]
		public static XqXT hhOb([NotNull] double[] data)
		{
			return new uhOT.EdgeArrayMap(data, null, null, null);
		}

		/// <summary>
		/// Creates an edge map that stores <code>int</code> values in the given array, indexed by edge index.
		/// </summary>
		[NotNull]
		public static XqXT KhOi([NotNull] int[] data)
		{
			return new uhOT.EdgeArrayMap(null, data, null, null);
		}

		/// <summary>
		/// Creates an edge map that stores <code>bool</code> values in the given array, indexed by edge index.
		/// </summary>
		[NotNull]
		public static XqXT BhOM([NotNull] bool[] data)
		{
			return new uhOT.EdgeArrayMap(null, null, data, null);
		}

		/// <summary>
		/// Creates an edge map that stores object values in the given array, indexed by edge index.
		/// </summary>
		[NotNull]
		public static XqXT MhON([NotNull] object[] data)
		{
			return new uhOT.EdgeArrayMap(null, null, null, data);
		}

		/// <summary>
		/// Creates an edge map on top of the given arrays, indexed by edge index.
		/// </summary>
		/// <remarks>
		/// Accessing a value type whose array is <code>null</code> throws a <see cref="System.NotSupportedException"/>.
		/// </remarks>
		/// <param name="doubleData">the elements to be wrapped for <code>double</code> values</param>
		/// <param name="intData">the elements to be wrapped for <code>int</code> values</param>
		/// <param name="boolData">the elements to be wrapped for <code>bool</code> values</param>
		/// <param name="objectData">the elements to be wrapped for <code>Object</code> values</param>
		/// <returns>an edge map instance that represents the data</returns>
		[NotNull]
		public static XqXT shO7([NotNull] double[] doubleData, [NotNull] int[] intData, [NotNull] bool[] boolData, [NotNull] object[] objectData)
		{
			return new uhOT.EdgeArrayMap(doubleData, intData, boolData, objectData);
		}

		/// <summary>
		/// Creates a node map on top of a new data model.
		/// </summary>
		/// <returns>a new map instance that may be used to map values to nodes</returns>
		[NotNull]
		public static NqCc chOk()
		{
			return new uhOT.ModelNodeEdgeMapDelegate(new Vqa3());
		}

		/// <summary>
		/// Creates a node map on top of a dictionary with nodes as keys.
		/// </summary>
		/// <remarks>
		/// Values that are not convertible yield <code>0</code> for numeric access, and only
		/// <code>true</code> yields <code>true</code> for boolean access.
		/// </remarks>
		/// <param name="map">the dictionary that holds the values</param>
		/// <returns>a node map instance backed by the dictionary</returns>
		[NotNull]
		public static NqCc IhOc([NotNull] System.Collections.Generic.IDictionary<object, object> map)
		{
			return new uhOT.ValueNodeEdgeMapDelegate(map);
		}

		/// <summary>
		/// Creates an edge map on top of a new data model.
		/// </summary>
		/// <returns>a new map instance that may be used to map values to edges</returns>
		[NotNull]
		public static XqXT ahOd()
		{
			return new uhOT.ModelNodeEdgeMapDelegate(new Vqa3());
		}

		/// <summary>
		/// Creates an edge map on top of a dictionary with edges as keys.
		/// </summary>
		/// <remarks>
		/// Values that are not convertible yield <code>0</code> for numeric access, and only
		/// <code>true</code> yields <code>true</code> for boolean access.
		/// </remarks>
		/// <param name="map">the dictionary that holds the values</param>
		/// <returns>an edge map instance backed by the dictionary</returns>
		[NotNull]
		public static XqXT XhOx([NotNull] System.Collections.Generic.IDictionary<object, object> map)
		{
			return new uhOT.ValueNodeEdgeMapDelegate(map);
		}

		/// <summary>
		/// Creates a map on top of a new dictionary.
		/// </summary>
		/// <returns>a new map instance that may be used to map values</returns>
		[NotNull]
		public static CAMh ehOg()
		{
			return zhO5(new Bqwq());
		}

		/// <summary>
		/// Creates a map on top of a dictionary.
		/// </summary>
		/// <remarks>
		/// Values that are not convertible yield <code>0</code> for numeric access, and only
		/// <code>true</code> yields <code>true</code> for boolean access.
		/// </remarks>
		/// <param name="map">the dictionary that holds the values</param>
		/// <returns>a map instance backed by the dictionary</returns>
		[NotNull]
		public static CAMh zhO5([NotNull] System.Collections.Generic.IDictionary<object, object> map)
		{
			return new uhOT.ValueNodeEdgeMapDelegate(map);
		}

		/// <summary>
		/// A node map that reads and writes values in arrays indexed by node index.
		/// </summary>
		internal sealed class NodeArrayMap : NqCc, IDataProvider, IDataAcceptor, CAMh
		{
			internal double[] doubleData;
			internal int[] intData;
			internal bool[] boolData;
			internal object[] objectData;

			internal NodeArrayMap(double[] doubleData, int[] intData, bool[] boolData, object[] objectData)
			{
				this.doubleData = doubleData;
				this.intData = intData;
				this.boolData = boolData;
				this.objectData = objectData;
			}

			public object Get(object key)
			{
				try
				{
					return objectData[((rAp6) key).mApJ()];
				}
				catch (System.InvalidCastException)
				{
					throw new System.ArgumentException("Argument must be of type Node.");
				}
				catch (System.NullReferenceException)
				{
					if ((key == null))
						throw new System.ArgumentException("Argument must be non-null.");
					else if ((key is rAp6) && (((rAp6) key).Graph == null))
						throw new System.ArgumentException("Argument is not in graph");
					throw new System.NotSupportedException("Cannot get Object from this type of Map!");
				}
			}

			public double GetDouble(object key)
			{
				try
				{
					return doubleData[((rAp6) key).mApJ()];
				}
				catch (System.InvalidCastException)
				{
					throw new System.ArgumentException("Argument must be of type Node.");
				}
				catch (System.NullReferenceException)
				{
					if ((key == null))
						throw new System.ArgumentException("Argument must be non-null.");
					else if ((key is rAp6) && (((rAp6) key).Graph == null))
						throw new System.ArgumentException("Argument is not in graph");
					throw new System.NotSupportedException("Cannot get double from this type of Map!");
				}
			}

			public int GetInt(object key)
			{
				try
				{
					return intData[((rAp6) key).mApJ()];
				}
				catch (System.InvalidCastException)
				{
					throw new System.ArgumentException("Argument must be of type Node.");
				}
				catch (System.NullReferenceException)
				{
					if ((key == null))
						throw new System.ArgumentException("Argument must be non-null.");
					else if ((key is rAp6) && (((rAp6) key).Graph == null))
						throw new System.ArgumentException("Argument is not in graph");
					throw new System.NotSupportedException("Cannot get int from this type of Map!");
				}
			}

			public bool GetBool(object key)
			{
				try
				{
					return boolData[((rAp6) key).mApJ()];
				}
				catch (System.InvalidCastException)
				{
					throw new System.ArgumentException("Argument must be of type Node.");
				}
				catch (System.NullReferenceException)
				{
					if ((key == null))
						throw new System.ArgumentException("Argument must be non-null.");
					else if ((key is rAp6) && (((rAp6) key).Graph == null))
						throw new System.ArgumentException("Argument is not in graph");
					throw new System.NotSupportedException("Cannot get boolean from this type of Map!");
				}
			}

			public void Set(object key, object value_Renamed)
			{
				try
				{
					objectData[((rAp6) key).mApJ()] = value_Renamed;
				}
				catch (System.InvalidCastException)
				{
					throw new System.ArgumentException("Key must be of type Node.");
				}
				catch (System.NullReferenceException)
				{
					if ((key == null))
						throw new System.ArgumentException("Key must be non-null.");
					else if ((key is rAp6) && (((rAp6) key).Graph == null))
						throw new System.ArgumentException("Key is not in graph");
					throw new System.NotSupportedException("Cannot set Object in this type of Map!");
				}
			}

			public void SetDouble(object key, double value_Renamed)
			{
				try
				{
					doubleData[((rAp6) key).mApJ()] = value_Renamed;
				}
				catch (System.InvalidCastException)
				{
					throw new System.ArgumentException("Key must be of type Node.");
				}
				catch (System.NullReferenceException)
				{
					if ((key == null))
						throw new System.ArgumentException("Key must be non-null.");
					else if ((key is rAp6) && (((rAp6) key).Graph == null))
						throw new System.ArgumentException("Key is not in graph");
					throw new System.NotSupportedException("Cannot set double in this type of Map!");
				}
			}

			public void SetInt(object key, int value_Renamed)
			{
				try
				{
					intData[((rAp6) key).mApJ()] = value_Renamed;
				}
				catch (System.InvalidCastException)
				{
					throw new System.ArgumentException("Key must be of type Node.");
				}
				catch (System.NullReferenceException)
				{
					if ((key == null))
						throw new System.ArgumentException("Key must be non-null.");
					else if ((key is rAp6) && (((rAp6) key).Graph == null))
						throw new System.ArgumentException("Key is not in graph");
					throw new System.NotSupportedException("Cannot set int in this type of Map!");
				}
			}

			public void SetBool(object key, bool value_Renamed)
			{
				try
				{
					boolData[((rAp6) key).mApJ()] = value_Renamed;
				}
				catch (System.InvalidCastException)
				{
					throw new System.ArgumentException("Key must be of type Node.");
				}
				catch (System.NullReferenceException)
				{
					if ((key == null))
						throw new System.ArgumentException("Key must be non-null.");
					else if ((key is rAp6) && (((rAp6) key).Graph == null))
						throw new System.ArgumentException("Key is not in graph");
					throw new System.NotSupportedException("Cannot set boolean in this type of Map!");
				}
			}
		}

		/// <summary>
		/// An edge map that reads and writes values in arrays indexed by edge index.
		/// </summary>
		private sealed class EdgeArrayMap : XqXT, IDataProvider, IDataAcceptor, CAMh
		{
			internal double[] doubleData;
			internal int[] intData;
			internal bool[] boolData;
			internal object[] objectData;

			internal EdgeArrayMap(double[] doubleData, int[] intData, bool[] boolData, object[] objectData)
			{
				this.doubleData = doubleData;
				this.intData = intData;
				this.boolData = boolData;
				this.objectData = objectData;
			}

			public object Get(object key)
			{
				try
				{
					return objectData[((zaldaNia.Algorithms.Edge) key).nAyb()];
				}
				catch (System.InvalidCastException)
				{
					throw new System.ArgumentException("Argument must be of type Edge.");
				}
				catch (System.NullReferenceException)
				{
					if ((key == null))
						throw new System.ArgumentException("Argument must be non-null.");
					else if ((key is zaldaNia.Algorithms.Edge) && (((zaldaNia.Algorithms.Edge) key).Graph == null))
						throw new System.ArgumentException("Argument is not in graph");
					throw new System.NotSupportedException("Cannot get Object from this type of Map!");
				}
			}

			public double GetDouble(object key)
			{
				try
				{
					return doubleData[((zaldaNia.Algorithms.Edge) key).nAyb()];
				}
				catch (System.InvalidCastException)
				{
					throw new System.ArgumentException("Argument must be of type Edge.");
				}
				catch (System.NullReferenceException)
				{
					if ((key == null))
						throw new System.ArgumentException("Argument must be non-null.");
					else if ((key is zaldaNia.Algorithms.Edge) && (((zaldaNia.Algorithms.Edge) key).Graph == null))
						throw new System.ArgumentException("Argument is not in graph");
					throw new System.NotSupportedException("Cannot get double from this type of Map!");
				}
			}

			public int GetInt(object key)
			{
				try
				{
					return intData[((zaldaNia.Algorithms.Edge) key).nAyb()];
				}
				catch (System.InvalidCastException)
				{
					throw new System.ArgumentException("Argument must be of type Edge.");
				}
				catch (System.NullReferenceException)
				{
					if ((key == null))
						throw new System.ArgumentException("Argument must be non-null.");
					else if ((key is zaldaNia.Algorithms.Edge) && (((zaldaNia.Algorithms.Edge) key).Graph == null))
						throw new System.ArgumentException("Argument is not in graph");
					throw new System.NotSupportedException("Cannot get int from this type of Map!");
				}
			}

			public bool GetBool(object key)
			{
				try
				{
					return boolData[((zaldaNia.Algorithms.Edge) key).nAyb()];
				}
				catch (System.InvalidCastException)
				{
					throw new System.ArgumentException("Argument must be of type Edge.");
				}
				catch (System.NullReferenceException)
				{
					if ((key == null))
						throw new System.ArgumentException("Argument must be non-null.");
					else if ((key is zaldaNia.Algorithms.Edge) && (((zaldaNia.Algorithms.Edge) key).Graph == null))
						throw new System.ArgumentException("Argument is not in graph");
					throw new System.NotSupportedException("Cannot get boolean from this type of Map!");
				}
			}

			public void Set(object key, object value_Renamed)
			{
				try
				{
					objectData[((zaldaNia.Algorithms.Edge) key).nAyb()] = value_Renamed;
				}
				catch (System.InvalidCastException)
				{
					throw new System.ArgumentException("Key must be of type Edge.");
				}
				catch (System.NullReferenceException)
				{
					if ((key == null))
						throw new System.ArgumentException("Key must be non-null.");
					else if ((key is zaldaNia.Algorithms.Edge) && (((zaldaNia.Algorithms.Edge) key).Graph == null))
						throw new System.ArgumentException("Key is not in graph");
					throw new System.NotSupportedException("Cannot set Object in this type of Map!");
				}
			}

			public void SetDouble(object key, double value_Renamed)
			{
				try
				{
					doubleData[((zaldaNia.Algorithms.Edge) key).nAyb()] = value_Renamed;
				}
				catch (System.InvalidCastException)
				{
					throw new System.ArgumentException("Key must be of type Edge.");
				}
				catch (System.NullReferenceException)
				{
					if ((key == null))
						throw new System.ArgumentException("Key must be non-null.");
					else if ((key is zaldaNia.Algorithms.Edge) && (((zaldaNia.Algorithms.Edge) key).Graph == null))
						throw new System.ArgumentException("Key is not in graph");
					throw new System.NotSupportedException("Cannot set double in this type of Map!");
				}
			}

			public void SetInt(object key, int value_Renamed)
			{
				try
				{
					intData[((zaldaNia.Algorithms.Edge) key).nAyb()] = value_Renamed;
				}
				catch (System.InvalidCastException)
				{
					throw new System.ArgumentException("Key must be of type Edge.");
				}
				catch (System.NullReferenceException)
				{
					if ((key == null))
						throw new System.ArgumentException("Key must be non-null.");
					else if ((key is zaldaNia.Algorithms.Edge) && (((zaldaNia.Algorithms.Edge) key).Graph == null))
						throw new System.ArgumentException("Key is not in graph");
					throw new System.NotSupportedException("Cannot set int in this type of Map!");
				}
			}

			public void SetBool(object key, bool value_Renamed)
			{
				try
				{
					boolData[((zaldaNia.Algorithms.Edge) key).nAyb()] = value_Renamed;
				}
				catch (System.InvalidCastException)
				{
					throw new System.ArgumentException("Key must be of type Edge.");
				}
				catch (System.NullReferenceException)
				{
					if ((key == null))
						throw new System.ArgumentException("Key must be non-null.");
					else if ((key is zaldaNia.Algorithms.Edge) && (((zaldaNia.Algorithms.Edge) key).Graph == null))
						throw new System.ArgumentException("Key is not in graph");
					throw new System.NotSupportedException("Cannot set boolean in this type of Map!");
				}
			}
		}

		/// <summary>Reads values from a dictionary and converts them to the requested type.
		/// </summary>
		internal class ValueMapDelegate : IDataProvider
		{
			internal System.Collections.Generic.IDictionary<object, object> map;

			/// <summary>
			/// Creates a delegate map instance on top of the given dictionary.
			/// </summary>
			/// <param name="map">a map instance that holds values for nodes or edges</param>
			internal ValueMapDelegate(System.Collections.Generic.IDictionary<object, object> map)
			{
				this.map = map;
			}

			public virtual object Get(object key)
			{
				return map[key];
			}

			public virtual int GetInt(object key)
			{
				object tmp = map[key];
				return !(tmp is System.IConvertible)?0:gqw7.b((System.IConvertible) tmp);
			}

			public virtual double GetDouble(object key)
			{
				object tmp = map[key];
				return !(tmp is System.IConvertible)?0d:gqw7.f((System.IConvertible) tmp);
			}

			public virtual bool GetBool(object key)
			{
				return true.Equals(map[key]);
			}
		}

		/// <summary>A subclass of <see cref="ValueMapDelegate" /> that also writes values
		/// and serves as node and edge map.
		/// </summary>
		internal class ValueNodeEdgeMapDelegate : uhOT.ValueMapDelegate, CAMh, IDataProvider, IDataAcceptor, NqCc, XqXT
		{
			internal ValueNodeEdgeMapDelegate(System.Collections.Generic.IDictionary<object, object> map):base(map)
			{}

			public virtual void Set(object key, object value_Renamed)
			{
				map[key] = value_Renamed;
			}

			public virtual void SetInt(object key, int value_Renamed)
			{
				map[key] = value_Renamed;
			}

			public virtual void SetDouble(object key, double value_Renamed)
			{
				map[key] = value_Renamed;
			}

			public virtual void SetBool(object key, bool value_Renamed)
			{
				map[key] = value_Renamed?true:false;
			}
		}

		/// <summary>Reads values from a data model and converts them to the requested type.
		/// </summary>
		internal class ModelMapDelegate : IDataProvider
		{
			internal Vqa3 model;

			/// <summary>
			/// Creates a delegate map instance on top of the given data model.
			/// </summary>
			/// <param name="model">a data model that holds values for nodes or edges</param>
			internal ModelMapDelegate(Vqa3 model)
			{
				this.model = model;
			}

			public virtual object Get(object key)
			{
				return model.b(key);
			}

			public virtual int GetInt(object key)
			{
				object tmp = model.b(key);
				return !(tmp is System.IConvertible)?0:gqw7.b((System.IConvertible) tmp);
			}

			public virtual double GetDouble(object key)
			{
				object tmp = model.b(key);
				return !(tmp is System.IConvertible)?0d:gqw7.f((System.IConvertible) tmp);
			}

			public virtual bool GetBool(object key)
			{
				return true.Equals(model.b(key));
			}
		}

		/// <summary>A subclass of <see cref="ModelMapDelegate" /> that also writes values
		/// and serves as node and edge map.
		/// </summary>
		internal class ModelNodeEdgeMapDelegate : uhOT.ModelMapDelegate, CAMh, IDataProvider, IDataAcceptor, NqCc, XqXT
		{
			public ModelNodeEdgeMapDelegate(Vqa3 model):base(model)
			{
			}

			public virtual void Set(object key, object value_Renamed)
			{
				model.a(key, value_Renamed);
			}

			public virtual void SetInt(object key, int value_Renamed)
			{
				model.a(key, value_Renamed);
			}

			public virtual void SetDouble(object key, double value_Renamed)
			{
				model.a(key, value_Renamed);
			}

			public virtual void SetBool(object key, bool value_Renamed)
			{
				model.a(key, value_Renamed?true:false);
			}
		}

		/// <summary>
		/// An object map with a default value; changing the default value resets all keys.
		/// </summary>
		private sealed class ObjectDefaultValueMap : NqCc, IDataProvider, IDataAcceptor, CAMh, XqXT
		{
			private int version;
			private readonly IDataProvider containerReader;
			private readonly IDataAcceptor containerWriter;
			private object defaultValue;

			public ObjectDefaultValueMap(CAMh containers, object defaultValue)
				: this(containers, containers, defaultValue)
			{
			}

			public ObjectDefaultValueMap(IDataProvider containerReader, IDataAcceptor containerWriter, object defaultValue)
			{
				this.containerReader = containerReader;
				this.containerWriter = containerWriter;
				ChangeValue(defaultValue);
			}

			/// <summary>
			/// Changes the default value and thereby resets the values of all keys.
			/// </summary>
			public void ChangeValue(object value)
			{
				defaultValue = value;
				version++;
			}

			public object Get(object key)
			{
				var container = (ValueContainer) containerReader.Get(key);
				if ((container == null)) return defaultValue; // implicitly use the default value instead of storing it for each and every key

				if (container.Version == version) return container.Value;
				container.Value = null;
				return defaultValue;
			}

			public void Set(object key, object value_Renamed)
			{
				var container = (ValueContainer) containerReader.Get(key);
				if (container == null)
				{
					var newContainer = new ValueContainer();
					newContainer.Value = value_Renamed;
					newContainer.Version = version;
					containerWriter.Set(key, newContainer);
				}
				else
				{
					container.Value = value_Renamed;
					container.Version = version;
				}
			}

			public bool GetBool(object key)
			{
				throw new System.NotSupportedException();
			}

			public double GetDouble(object key)
			{
				throw new System.NotSupportedException();
			}

			public int GetInt(object key)
			{
				throw new System.NotSupportedException();
			}

			public void SetBool(object key, bool value_Renamed)
			{
				Set(key, value_Renamed ? true : false);
			}

			public void SetDouble(object key, double value_Renamed)
			{
				Set(key, value_Renamed);
			}

			public void SetInt(object key, int value_Renamed)
			{
				Set(key, value_Renamed);
			}

			internal sealed class ValueContainer
			{
				public int Version;
				public object Value;

				public ValueContainer()
				{
				}
			}
		}

		/// <summary>
		/// A <code>double</code> map with a default value; changing the default value resets all keys.
		/// </summary>
		internal sealed class DoubleDefaultValueMap : NqCc, IDataProvider, IDataAcceptor, CAMh, XqXT
		{
			private int version;
			private readonly IDataProvider containerReader;
			private readonly IDataAcceptor containerWriter;
			private double defaultValue;
			private System.Nullable<double> boxedDefaultValue;

			public DoubleDefaultValueMap(CAMh containers, double defaultValue):this(containers, containers, defaultValue)
			{
			}

			public DoubleDefaultValueMap(IDataProvider containerReader, IDataAcceptor containerWriter, double defaultValue)
			{
				this.containerReader = containerReader;
				this.containerWriter = containerWriter;
				ChangeValue(defaultValue);
			}

			/// <summary>
			/// Changes the default value and thereby resets the values of all keys.
			/// </summary>
			public void ChangeValue(double value)
			{
				defaultValue = value;
				// returned by GetObject for keys without a current value
				boxedDefaultValue = new System.Nullable<double>(value);
				version++;
			}

			public object Get(object key)
			{
				var container = (ValueContainer) containerReader.Get(key);
				if ((container == null))
					return boxedDefaultValue;

				return (container.Version == version)?(object) container.Value:boxedDefaultValue;
			}

			public void Set(object key, object value_Renamed)
			{
				SetDouble(key, gqw7.f((System.IConvertible) value_Renamed));
			}

			public bool GetBool(object key)
			{
				throw new System.NotSupportedException();
			}

			public double GetDouble(object key)
			{
				var container = (ValueContainer) containerReader.Get(key);
				if ((container == null))
					return defaultValue;

				return (container.Version == version)?container.Value:defaultValue;
			}

			public int GetInt(object key)
			{
				return gqw7.a(gqw7.e(GetDouble(key)));
			}

			public void SetBool(object key, bool value_Renamed)
			{
				throw new System.NotSupportedException();
			}

			public void SetDouble(object key, double value_Renamed)
			{
				var container = (ValueContainer) containerReader.Get(key);
				if ((container == null))
				{
					var newContainer = new ValueContainer();
					newContainer.Value = value_Renamed;
					newContainer.Version = version;
					containerWriter.Set(key, newContainer);
				}
				else
				{
					container.Value = value_Renamed;
					container.Version = version;
				}
			}

			public void SetInt(object key, int value_Renamed)
			{
				SetDouble(key, value_Renamed);
			}

			internal sealed class ValueContainer
			{
				public int Version;
				public double Value;

				public ValueContainer()
				{
				}
			}
		}

		/// <summary>
		/// An <code>int</code> map with a default value; changing the default value resets all keys.
		/// </summary>
		internal sealed class IntDefaultValueMap : NqCc, IDataProvider, IDataAcceptor, CAMh, XqXT
		{
			private int version;
			private readonly IDataAcceptor containerWriter;
			private readonly IDataProvider containerReader;
			private int defaultValue;
			private System.Nullable<int> boxedDefaultValue;

			public IntDefaultValueMap(CAMh containers, int defaultValue):this(containers, containers, defaultValue)
			{
			}

			public IntDefaultValueMap(IDataProvider containerReader, IDataAcceptor containerWriter, int defaultValue)
			{
				this.containerReader = containerReader;
				this.containerWriter = containerWriter;
				ChangeValue(defaultValue);
			}

			/// <summary>
			/// Changes the default value and thereby resets the values of all keys.
			/// </summary>
			public void ChangeValue(int value)
			{
				defaultValue = value;
				// returned by GetObject for keys without a current value
				boxedDefaultValue = new System.Nullable<int>(value);
				version++;
			}

			public object Get(object key)
			{
				var container = (ValueContainer) containerReader.Get(key);
				if ((container == null))
					return boxedDefaultValue;

				return (container.Version == version)?(object) container.Value:boxedDefaultValue;
			}

			public void Set(object key, object value_Renamed)
			{
				SetInt(key, gqw7.b((System.IConvertible) value_Renamed));
			}

			public bool GetBool(object key)
			{
				throw new System.NotSupportedException();
			}

			public double GetDouble(object key)
			{
				return GetInt(key);
			}

			public int GetInt(object key)
			{
				var container = (ValueContainer) containerReader.Get(key);
				if ((container == null))
					return defaultValue;

				return (container.Version == version)?container.Value:defaultValue;
			}

			public void SetBool(object key, bool value_Renamed)
			{
				throw new System.NotSupportedException();
			}

			public void SetDouble(object key, double value_Renamed)
			{
				throw new System.NotSupportedException();
			}

			public void SetInt(object key, int value_Renamed)
			{
				var container = (ValueContainer) containerReader.Get(key);
				if ((container == null))
				{
					var newContainer = new ValueContainer();
					newContainer.Value = value_Renamed;
					newContainer.Version = version;
					containerWriter.Set(key, newContainer);
				}
				else
				{
					container.Value = value_Renamed;
					container.Version = version;
				}
			}

			internal sealed class ValueContainer
			{
				public int Version;
				public int Value;

				public ValueContainer()
				{
				}
			}
		}
	}
}
