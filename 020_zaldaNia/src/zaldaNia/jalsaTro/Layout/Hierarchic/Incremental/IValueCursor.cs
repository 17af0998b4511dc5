/*
 * Cursor over integer values: Value is readable and writable, and TryAdvance steps forward.
 */
namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
	public interface IValueCursor
	{
		int Value
		{
			get; 

			set;
		}


		bool TryAdvance();
	}
}
