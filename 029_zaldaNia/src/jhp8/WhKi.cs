/*
 * Creates a WPF Visual from an ihnD context, and updates an existing one.
 */
using System.Windows.Media;
namespace jhp8
{
	public interface WhKi
	{
		[CanBeNull]
		Visual CreateVisual([Lh03] ihnD context);

		/// <summary>
		/// oldVisual may be null, and the returned Visual may also be null.
		/// </summary>
		[CanBeNull]
		Visual UpdateVisual([Lh03] ihnD context, [CanBeNull] Visual oldVisual);
	}
}
