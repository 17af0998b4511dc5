/*
 * Internal interface that associates a WPF Visual with a thsu owner.
 */
using System.Windows.Media;
namespace jhp8
{
	internal interface eGuQ
	{
		void TYXg([Lh03] Visual visual, [Lh03] thsu owner);
	}
}
