/*
 * Holds CVN3 items in a qqOh and offers several ways over them: a sum of NjeW across all items, a
 * cursor for outside iteration, the item a fresh cursor starts on, a walk over every pair from two
 * groups, and a text listing.
 */
using System.Text;

namespace zaldaNia.Algorithms.Util
{
    class ItemGroup
    {
        private qqOh items;
        public ItemGroup()
        {
            items = new qqOh();
        }
        public ItemGroup(CVN3 item) : this()
        {
            Add(item);
        }
        public virtual void Add(CVN3 item)
        {
            items.Add(item);
        }
        public virtual double GetTotal()
        {
            // Walks the cell chain from kqOD through ShGg rather than using a cursor; an empty
            // group gives 0.
            double total = 0;
            HhGx cell = items.kqOD;
            while (cell != null)
            {
                CVN3 item = (CVN3)cell.AhGX;
                total += item.NjeW();
                cell = cell.ShGg();
            }
            return total;
        }
        public virtual WVYw Cursor()
        {
            return items.Cursor();
        }
        public virtual CVN3 First
        {
            get
            {
                return (CVN3)Cursor().sj55;
            }
        }
        /// <summary>
        /// Calls handler once per ordered pair, first-group item outer and second-group item inner,
        /// with the same value each time; groups of 2 and 3 items give 6 calls, and an empty group
        /// gives none.
        /// </summary>
        public static void CombineAll(BVMF handler, ItemGroup first, ItemGroup second, int value)
        {
            for (WVYw outer = first.Cursor(); outer.vj5N(); outer.fj57())
            {
                CVN3 firstItem = (CVN3)outer.sj55;
                for (WVYw inner = second.Cursor(); inner.vj5N(); inner.fj57())
                {
                    CVN3 secondItem = (CVN3)inner.sj55;
                    handler.a(firstItem, secondItem, value);
                }
            }
        }
        public override string ToString()
        {
            StringBuilder text = new StringBuilder();
            WVYw cursor = Cursor();
            while (cursor.vj5N())
            {
                CVN3 item = (CVN3)cursor.sj55;
                // Each item is followed by two spaces, so the text ends with them as well.
                text.Append(item.ToString() + "  ");
                cursor.fj57();
            }
            return text.ToString();
        }
    }
}
