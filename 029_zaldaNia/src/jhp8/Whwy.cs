/*
 * Finds the HandlePositions for a context, then maps a single position to a Phdo.
 */
using zaldaNia.Controls.Input;
namespace jhp8
{
	public interface Whwy
	{
		HandlePositions JYNu([Lh03] qhNH context);

		[Lh03]
		Phdo aYbk([Lh03] qhNH context, HandlePositions position);
	}
}
