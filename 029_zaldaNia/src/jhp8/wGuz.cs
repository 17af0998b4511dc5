/*
 * An internal extension of eGuQ that adds an operation taking an ihnD context and a WPF Visual.
 */
using System.Windows.Media;

namespace jhp8
{
	internal interface wGuz : eGuQ
	{
		void MYX5([Lh03] ihnD context, [Lh03] Visual visual);
	}
}
