/*
 * A contract with a special-name accessor and three operations on an NhT5 context, one of which
 * returns a bool.
 */
using System.Runtime.CompilerServices;

namespace jhp8
{
	public interface tR8s
	{
		[SpecialName]
		NR8a PY5q();

		bool eY5Y([Lh03] NhT5 context);

		void oY5m([Lh03] NhT5 context);

		void FY5p([Lh03] NhT5 context);
	}
}
