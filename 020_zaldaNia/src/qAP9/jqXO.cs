/*
 * Stores one value per key at a fixed index, slot, of the key's fhhL object array, so each
 * instance owns one column of per-object storage kept by store. When the array is too short for
 * slot, or indexing throws IndexOutOfRangeException, the store is called with the key and its
 * current array length and the operation is retried. The typed getters turn a missing or null
 * entry into false, 0 or 0.0.
 */
using System;
using zaldaNia.Algorithms.Geometry;
using zaldaNia.Algorithms.Util;
using zaldaNia.Annotations;
using zaldaNia.Geometry;

namespace qAP9
{
	/// <summary>
	/// Map that stores its values in a fixed slot of the keys' value arrays.
	/// </summary>
	internal sealed class jqXO : XqXT, IDataProvider, IDataAcceptor, CAMh
	{
		/// <summary>
		/// The retry recurses with no limit, so it relies on store.a leaving fhhL longer than slot;
		/// otherwise the recursion does not end.
		/// </summary>
		public void Set(object key, object value)
		{
			try
			{
				if (((MhhC) key).fhhL.Length > slot)
				{
					((MhhC) key).fhhL[slot]= value;
				}
				else
				{
					MhhC n = (MhhC) key;
					store.a(n, n.fhhL.Length, store.TqKv);
					Set(key, value);
				}
			}
			catch (System.IndexOutOfRangeException)
			{
				MhhC nh = (MhhC) key;
				store.a(nh, nh.fhhL.Length, store.TqKv);
				Set(key, value);
			}
		}

		/// <summary>
		/// Unlike the typed getters, Get does not retry. A short array yields null without calling
		/// the store, and after an IndexOutOfRangeException it calls the store and still returns
		/// null.
		/// </summary>
		public object Get(object key)
		{
			try
			{
				if (((MhhC) key).fhhL.Length > slot)
				{
					return ((MhhC) key).fhhL[slot];
				}
				else
				{
					return null;
				}
			}
			catch (System.IndexOutOfRangeException)
			{
				MhhC n = (MhhC) key;
				store.a(n, n.fhhL.Length, store.TqKv);
				return null;
			}
		}

		public void SetBool(object key, bool value)
		{
			try
			{
				if (((MhhC) key).fhhL.Length > slot)
				{
					((MhhC) key).fhhL[slot]= value ? true : false;
				}
				else
				{
					MhhC n = (MhhC) key;
					store.a(n, n.fhhL.Length, store.TqKv);
					SetBool(key, value);
				}
			}
			catch (System.IndexOutOfRangeException)
			{
				MhhC nh = (MhhC) key;
				store.a(nh, nh.fhhL.Length, store.TqKv);
				SetBool(key, value);
			}
		}

		public bool GetBool(object key)
		{
			try
			{
				if (((MhhC) key).fhhL.Length > slot)
				{
					object o = ((MhhC) key).fhhL[slot];
					if (o != null)
					{
						return (bool)o;
					}
					else
					{
						return false;
					}
				}
				else
				{
					return false;
				}
			}
			catch (System.IndexOutOfRangeException)
			{
				MhhC n = (MhhC) key;
				store.a(n, n.fhhL.Length, store.TqKv);
				return GetBool(key);
			}
		}

		/// <summary>
		/// Values from -126 to 126 are taken from the tables, and larger magnitudes are stored as
		/// they are; both paths store the same number. Example: -5 stores negativeValues[5], which
		/// holds -5, while 200 is stored directly.
		/// </summary>
		public void SetInt(object key, int value)
		{
			try
			{
				if (((MhhC) key).fhhL.Length > slot)
				{
					if (value < 0)
					{
						if (value > -negativeValues.Length)
						{
							((MhhC) key).fhhL[slot]= negativeValues[-value];
						}
						else
						{
							((MhhC) key).fhhL[slot]= value;
						}
					}
					else if (value < positiveValues.Length)
					{
						((MhhC) key).fhhL[slot]= positiveValues[value];
					}
					else
					{
						((MhhC) key).fhhL[slot]= value;
					}
				}
				else
				{
					MhhC n = (MhhC) key;
					store.a(n, n.fhhL.Length, store.TqKv);
					SetInt(key, value);
				}
			}
			catch (System.IndexOutOfRangeException)
			{
				MhhC nh = (MhhC) key;
				store.a(nh, nh.fhhL.Length, store.TqKv);
				SetInt(key, value);
			}
		}

		public int GetInt(object key)
		{
			try
			{
				if (((MhhC) key).fhhL.Length > slot)
				{
					object o = ((MhhC) key).fhhL[slot];
					if (o != null)
					{
						// The entry is cast to IConvertible and handed to gqw7.b, so a stored
						// object without that interface makes the cast throw InvalidCastException.
						return gqw7.b((IConvertible)o);
					}
					else
					{
						return 0;
					}
				}
				else
				{
					return 0;
				}
			}
			catch (System.IndexOutOfRangeException)
			{
				MhhC n = (MhhC) key;
				store.a(n, n.fhhL.Length, store.TqKv);
				return GetInt(key);
			}
		}

		public void SetDouble(object key, double value)
		{
			try
			{
				if (((MhhC) key).fhhL.Length > slot)
				{
					((MhhC) key).fhhL[slot]= value;
				}
				else
				{
					MhhC n = (MhhC) key;
					store.a(n, n.fhhL.Length, store.TqKv);
					SetDouble(key, value);
				}
			}
			catch (System.IndexOutOfRangeException)
			{
				MhhC nh = (MhhC) key;
				store.a(nh, nh.fhhL.Length, store.TqKv);
				SetDouble(key, value);
			}
		}

		public double GetDouble(object key)
		{
			try
			{
				if (((MhhC) key).fhhL.Length > slot)
				{
					object o = ((MhhC) key).fhhL[slot];
					if (o != null)
					{
						return gqw7.f((IConvertible)o);
					}
					else
					{
						return 0.0;
					}
				}
				else
				{
					return 0.0;
				}
			}
			catch (System.IndexOutOfRangeException)
			{
				MhhC n = (MhhC) key;
				store.a(n, n.fhhL.Length, store.TqKv);
				return GetDouble(key);
			}
		}

		public override string ToString()
		{
			return GetType() + " : " + name + " : " + slot;
		}

		internal int slot;

		internal string name;

		/// <summary>
		/// Set by b() and reported by a(); none of the accessors here check it.
		/// </summary>
		internal bool released;

		internal JqK6 store;

		[System.Runtime.CompilerServices.SpecialName]
		public bool a()
		{
			return released;
		}

		public void b()
		{
			released = true;
		}

		/// <summary>
		/// positiveValues[i] holds i and negativeValues[i] holds -i for i from 0 to 126, both
		/// filled by the static constructor.
		/// </summary>
		internal static readonly int?[] positiveValues = new int?[127];
		internal static readonly int?[] negativeValues = new int?[127];

		static jqXO()
		{
			{
				int i = positiveValues.Length - 1;
				while (i >= 0)
				{
					positiveValues[i] = i;
					i--;
				}
			}
			{
				int i = negativeValues.Length - 1;
				while (i >= 0)
				{
					negativeValues[i] = -i;
					i--;
				}
			}
		}

		internal jqXO(int slot, string name, JqK6 store)
		{
			this.slot = slot;
			this.name = name;
			this.store = store;
		}
	}

}
