/*
 * Reads and writes one slot, oqCb, of the object array fhhL that each MhhC item carries, through
 * typed get and set methods. When an item's array is too short, the owner uqCN is asked through
 * a(holder, length, TqKv) and the call is retried, so setters keep recursing until the owner has
 * made the array long enough. Getters return null, false or 0 for a missing or null slot. OqCM is
 * a flag that b() sets and a() reads; nothing here clears it.
 */
using System;
namespace qAP9
{
	internal sealed class PqC2 : NqCc, IDataProvider, IDataAcceptor, CAMh
	{
		internal static readonly int?[] DqC7 = jqXO.sqXU;

		internal static readonly int?[] BqCk = jqXO.iqXF;

		internal int oqCb;

		internal string XqCi;

		internal bool OqCM;

		internal JqK6 uqCN;

		/// <summary>
		/// index is the slot position, name appears only in ToString, and owner is asked to grow
		/// short arrays.
		/// </summary>
		internal PqC2(int index, string name, JqK6 owner)
		{
			oqCb = index;
			XqCi = name;
			uqCN = owner;
		}

		/// <summary>
		/// Both the length check and the IndexOutOfRangeException handler lead to the same
		/// grow-and-retry path.
		/// </summary>
		public void Set(object item, object value)
		{
			try
			{
				if (((MhhC)item).fhhL.Length > oqCb)
				{
				}
				else
				{
					MhhC holder = (MhhC)item;
					uqCN.a(holder, holder.fhhL.Length, uqCN.TqKv);
					Set(item, value);
					return;
				}
				((MhhC)item).fhhL[oqCb] = value;
			}
			catch (System.IndexOutOfRangeException)
			{
				MhhC holder = (MhhC)item;
				uqCN.a(holder, holder.fhhL.Length, uqCN.TqKv);
				Set(item, value);
			}
		}

		public object Get(object item)
		{
			try
			{
				if (((MhhC)item).fhhL.Length > oqCb)
				{
					return ((MhhC)item).fhhL[oqCb];
				}
				// A short array reads as null without being grown; only the exception path asks
				// the owner to grow it.
				return null;
			}
			catch (System.IndexOutOfRangeException)
			{
				MhhC holder = (MhhC)item;
				uqCN.a(holder, holder.fhhL.Length, uqCN.TqKv);
				return null;
			}
		}

		public void SetBool(object item, bool value)
		{
			try
			{
				if (((MhhC)item).fhhL.Length > oqCb)
				{
				}
				else
				{
					MhhC holder = (MhhC)item;
					uqCN.a(holder, holder.fhhL.Length, uqCN.TqKv);
					SetBool(item, value);
					return;
				}
				((MhhC)item).fhhL[oqCb] = (value ? true : false);
			}
			catch (System.IndexOutOfRangeException)
			{
				MhhC holder = (MhhC)item;
				uqCN.a(holder, holder.fhhL.Length, uqCN.TqKv);
				SetBool(item, value);
			}
		}

		public bool GetBool(object item)
		{
			try
			{
				if (((MhhC)item).fhhL.Length > oqCb)
				{
					object value = ((MhhC)item).fhhL[oqCb];
					if (value == null)
					{
						return false;
					}
					// The stored value must be a bool, since it is cast to bool? before
					// conversion.
					return gqw7.Vqwk((System.IConvertible)(bool?)value);
				}
				return false;
			}
			catch (System.IndexOutOfRangeException)
			{
				MhhC holder = (MhhC)item;
				uqCN.a(holder, holder.fhhL.Length, uqCN.TqKv);
				return GetBool(item);
			}
		}

		public void SetInt(object item, int value)
		{
			try
			{
				if (((MhhC)item).fhhL.Length > oqCb)
				{
					// Values within the table ranges store the DqC7 entry at value, or the BqCk
					// entry at -value when negative, instead of value itself; others are stored as
					// is. BqCk index 0 is never reached, because 0 takes the DqC7 branch.
					if (value >= 0)
					{
						if (value < DqC7.Length)
						{
							((MhhC)item).fhhL[oqCb] = DqC7[value];
						}
						else
						{
							((MhhC)item).fhhL[oqCb] = value;
						}
					}
					else
					{
						if (value > - BqCk.Length)
						{
							((MhhC)item).fhhL[oqCb] = BqCk[- value];
							return;
						}
						((MhhC)item).fhhL[oqCb] = value;
					}
				}
				else
				{
					MhhC holder = (MhhC)item;
					uqCN.a(holder, holder.fhhL.Length, uqCN.TqKv);
					SetInt(item, value);
				}
			}
			catch (System.IndexOutOfRangeException)
			{
				MhhC holder = (MhhC)item;
				uqCN.a(holder, holder.fhhL.Length, uqCN.TqKv);
				SetInt(item, value);
			}
		}

		public int GetInt(object item)
		{
			try
			{
				if (((MhhC)item).fhhL.Length > oqCb)
				{
					object value = ((MhhC)item).fhhL[oqCb];
					if (value == null)
					{
						return 0;
					}
					// The value goes through gqw7.b rather than being unboxed directly as an int.
					return gqw7.b((System.IConvertible)value);
				}
				return 0;
			}
			catch (System.IndexOutOfRangeException)
			{
				MhhC holder = (MhhC)item;
				uqCN.a(holder, holder.fhhL.Length, uqCN.TqKv);
				return GetInt(item);
			}
		}

		public void SetDouble(object item, double value)
		{
			try
			{
				if (((MhhC)item).fhhL.Length > oqCb)
				{
				}
				else
				{
					MhhC holder = (MhhC)item;
					uqCN.a(holder, holder.fhhL.Length, uqCN.TqKv);
					SetDouble(item, value);
					return;
				}
				((MhhC)item).fhhL[oqCb] = value;
			}
			catch (System.IndexOutOfRangeException)
			{
				MhhC holder = (MhhC)item;
				uqCN.a(holder, holder.fhhL.Length, uqCN.TqKv);
				SetDouble(item, value);
			}
		}

		public double GetDouble(object item)
		{
			try
			{
				if (((MhhC)item).fhhL.Length > oqCb)
				{
					object value = ((MhhC)item).fhhL[oqCb];
					if (value == null)
					{
						return 0.0;
					}
					return gqw7.f((System.IConvertible)value);
				}
				return 0.0;
			}
			catch (System.IndexOutOfRangeException)
			{
				MhhC holder = (MhhC)item;
				uqCN.a(holder, holder.fhhL.Length, uqCN.TqKv);
				return GetDouble(item);
			}
		}

		public override string ToString()
		{
			return string.Concat(new string[]
			{
				(this.GetType() != null) ? this.GetType().ToString() : null,
				" : ",
				this.XqCi,
				" : ",
				this.oqCb.ToString()
			});
		}

		[System.Runtime.CompilerServices.SpecialName]
		public bool a()
		{
			return this.OqCM;
		}

		public void b()
		{
			this.OqCM = true;
		}
	}
}
