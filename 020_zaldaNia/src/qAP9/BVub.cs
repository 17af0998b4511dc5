namespace qAP9
{
	internal abstract class BVub : XqXT, IAMR, FAMG, CAMh
	{
		public virtual void Set(object a, object b)
		{
		}

		public virtual object sjEN(object a)
		{
			return null;
		}

		public virtual void EjEg(object a, bool b)
		{
		}

		public virtual bool VjEc(object a)
		{
			return false;
		}

		public virtual void qjEx(object a, double b)
		{
		}

		public virtual double yjEk(object a)
		{
			return 0.0;
		}

		public virtual void JjEd(object a, int b)
		{
		}

		public virtual int FjE7(object a)
		{
			return 0;
		}
	}
}
