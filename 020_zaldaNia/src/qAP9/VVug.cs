/*
 * Stores values in a Bqwq, written through typed setters keyed by VVY4 and read back by object
 * key. The typed getters return false, 0.0 or 0 when the store gives null. A stored value of
 * another type, such as an int read by GetDouble, makes the nullable cast throw
 * InvalidCastException.
 */
namespace qAP9
{
	internal class VVug : BVuo, IDataProvider
	{
		private Bqwq values;

		public virtual void nj5K(VVY4 key, object value)
		{
			this.values[key] = value;
		}

		public virtual object Get(object key)
		{
			return this.values[key];
		}

		public virtual void Bj5C(VVY4 key, bool value)
		{
			this.values[key] = value;
		}

		public virtual bool GetBool(object key)
		{
			object obj = this.values[key];
			if (obj == null)
			{
				return false;
			}
			return gqw7.Vqwk((bool?)obj);
		}

		public virtual void Oj5r(VVY4 key, double value)
		{
			this.values[key] = value;
		}

		public virtual double GetDouble(object key)
		{
			object obj = this.values[key];
			if (obj == null)
			{
				return 0.0;
			}
			return gqw7.f((double?)obj);
		}

		public virtual void Uj5t(VVY4 key, int value)
		{
			this.values[key] = value;
		}

		public virtual int GetInt(object key)
		{
			object obj = this.values[key];
			if (obj == null)
			{
				return 0;
			}
			return gqw7.b((int?)obj);
		}

		public virtual void a()
		{
			this.values.Clear();
		}

		public VVug()
		{
			this.values = new Bqwq();
		}
	}
}
