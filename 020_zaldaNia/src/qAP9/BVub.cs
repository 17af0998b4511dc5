/*
 * No-op base for typed keyed access: every setter discards its value and every getter returns
 * null, false, 0.0 or 0, so subclasses override only the accessors they use.
 */
namespace qAP9
{
	internal abstract class BVub : XqXT, IDataProvider, IDataAcceptor, CAMh
	{
		public virtual void Set(object a, object b)
		{
		}

		public virtual object Get(object a)
		{
			return null;
		}

		public virtual void SetBool(object a, bool b)
		{
		}

		public virtual bool GetBool(object a)
		{
			return false;
		}

		public virtual void SetDouble(object a, double b)
		{
		}

		public virtual double GetDouble(object a)
		{
			return 0.0;
		}

		public virtual void SetInt(object a, int b)
		{
		}

		public virtual int GetInt(object a)
		{
			return 0;
		}
	}
}
