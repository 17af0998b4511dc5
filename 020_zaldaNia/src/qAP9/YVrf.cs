using System.Collections.Generic;
namespace qAP9
{
	internal abstract class YVrf : IComparer<object>
	{
		private IComparer<object> innerComparer;
		public abstract int Compare(object p0, object p1);
		internal virtual IComparer<object> a() => innerComparer;
		internal virtual void a(IComparer<object> comparer)
		{
			innerComparer = comparer;
		}
		protected YVrf()
		{
		}
	}
}
