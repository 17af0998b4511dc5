/*
 * Compares WApz items by three keys in turn. When rank data is set, the first key is the integer
 * rank IDataProvider gives for the a() key. The next keys are Vj2V and then Aj2A of the DqDb
 * returned by b().
 */
namespace qAP9
{
    internal class GroupFirstComparer : System.Collections.Generic.IComparer<object>
    {
        private readonly IDataProvider groupRanks;

        internal GroupFirstComparer(IDataProvider groupRanks)
        {
            this.groupRanks = groupRanks;
        }

        public virtual int Compare(object d, object e)
        {
            WApz first = (WApz)d;
            WApz second = (WApz)e;
            if (groupRanks != null)
            {
                int byGroup = aA0I.a(groupRanks.GetInt(first.a()), groupRanks.GetInt(second.a()));
                if (byGroup != 0)
                    return byGroup;
            }

            DqDb firstRect = first.b();
            DqDb secondRect = second.b();
            // The second item is passed first here and in the fallback, so both size tests run in
            // the reverse of aA0I.a's order.
            int byHeight = aA0I.a(gqw7.a(secondRect.Vj2V), gqw7.a(firstRect.Vj2V));
            if (byHeight == 0)
                return aA0I.a(gqw7.a(secondRect.Aj2A), gqw7.a(firstRect.Aj2A));
            return byHeight;
        }
    }
}
