/*
 * A doubly linked cell that carries an object array. The parameterless constructor leaves items
 * null until Allocate is called, while the sized constructor allocates at once. SetNext and
 * SetPrevious each change one link only, so callers must update both neighbours to keep the chain
 * consistent.
 */
namespace zaldaNia.Layout
{
    /// <summary>
    /// A linked cell that holds an array of items.
    /// </summary>
    public class ArrayCell
    {
        internal ArrayCell next;

        internal ArrayCell previous;

        internal object[] items;

        internal ArrayCell()
        {
        }

        internal ArrayCell(int size)
        {
            Allocate(size);
        }

        internal void Allocate(int size)
        {
            items = new object[size];
        }

        [CanBeNull]
        internal ArrayCell GetNext()
        {
            return next;
        }

        [CanBeNull]
        internal ArrayCell GetPrevious()
        {
            return previous;
        }

        internal void SetNext([CanBeNull] ArrayCell cell)
        {
            next = cell;
        }

        internal void SetPrevious([CanBeNull] ArrayCell cell)
        {
            previous = cell;
        }
    }
}
