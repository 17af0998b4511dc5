/*
 * Base cell of a doubly linked list: previous and next links plus an object array of per-cell
 * info. The array stays null until AllocateInfo or the sized constructor creates it, and each
 * later AllocateInfo call replaces it.
 */
namespace zaldaNia.jalsaTro.Algorithms
{
	public class ListCell
	{
		internal ListCell previousCell = null;
		internal ListCell nextCell = null;
		internal object[] infoArray = null;
		internal ListCell()
		{
		}
		internal ListCell(int infoSize)
		{
			this.AllocateInfo(infoSize);
		}
		internal virtual void AllocateInfo(int infoSize)
		{
			this.infoArray = new object[infoSize];
		}
		internal virtual ListCell GetPrevious()
		{
			return this.previousCell;
		}
		internal virtual ListCell GetNext()
		{
			return this.nextCell;
		}
		internal virtual void SetPrevious(ListCell obj)
		{
			this.previousCell = obj;
		}
		internal virtual void SetNext(ListCell obj)
		{
			this.nextCell = obj;
		}
	}
}
