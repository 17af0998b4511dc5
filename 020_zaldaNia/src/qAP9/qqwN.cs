using System.Collections.Generic;

namespace qAP9
{
	internal interface qqwN : ISet<object>, ICollection<object>, System.Collections.Generic.IEnumerable<object>, System.Collections.IEnumerable
	{
		IComparer<object> r8();
		object r9();
		object sa();
	}
}
