/*
 * Groups ql7P members under a shared interval. When fYhz is called, it builds one representative
 * ql7P whose first and second intervals span those of all members. The representative's rl71 flag
 * is the OR of the members' flags, and its mode is copied only when every member agrees. The hash
 * code is fixed in that same call, so fYhz must run before the group is used as a hash key.
 */
namespace qAP9 {
    using System.Collections.Generic;
    using zaldaNia.Algorithms;

    public class Ul7q {

        private IList<object> members;
        private vliw interval;
        private ql7P representative;
        /// <summary>
        /// Stays 0 until fYhz stores the base hash, so a group that has not been through fYhz
        /// reports 0 from GetHashCode.
        /// </summary>
        private int hashCode;

        public Ul7q(vliw interval, IList<object> members) {
            this.interval = interval;
            this.members = members;
        }

        public virtual vliw hYhw() => interval;

        internal virtual void dYhZ(vliw interval) => this.interval = interval;

        public virtual IList<object> JYhS() => members;

        public virtual ql7P DYhQ() => representative;

        /// <summary>
        /// Needs a non-empty members list of ql7P items. members[0] supplies number, info and the
        /// candidate mode. Each member's tYVU must be non-null, while jYVm may be null.
        /// </summary>
        internal virtual void fYhz() {
            var first = (ql7P)members[0];
            int number = first.lYVM();
            hqSe info = first.WjI7();
            sbyte mode = (sbyte)first.NYVv();
            bool sameMode = true;
            double firstMin = double.MaxValue;
            double firstMax = double.MinValue;
            double secondMin = double.MaxValue;
            double secondMax = double.MinValue;
            bool anyMarked = false;
            var cursor = mqf8.c<object>(members);
            while (cursor.HasNext()) {
                var member = (ql7P)cursor.Next();
                anyMarked |= member.rl71;
                sameMode &= mode == (sbyte)member.NYVv();
                vliw memberFirst = member.jYVm();
                // Members without a first interval are skipped, so they neither widen nor narrow
                // that span.
                if (memberFirst != null) {
                    if (firstMin > memberFirst.fYlu()) {
                        firstMin = memberFirst.fYlu();
                    }
                    if (firstMax < memberFirst.BYlO()) {
                        firstMax = memberFirst.BYlO();
                    }
                }
                vliw memberSecond = member.tYVU();
                if (secondMin > memberSecond.fYlu()) {
                    secondMin = memberSecond.fYlu();
                }
                if (secondMax < memberSecond.BYlO()) {
                    secondMax = memberSecond.BYlO();
                }
            }
            Edge noEdge = null;
            vliw firstInterval = null;
            // If no member had a first interval, the bounds stay at MaxValue and MinValue, this
            // test fails and firstInterval stays null. A zero-width span also gives null. For
            // example, fYlu/BYlO pairs 1..3 and 2..5 give (1,5).
            if (firstMin < firstMax) {
                firstInterval = new vliw(firstMin, firstMax);
            }
            representative = new ql7P(noEdge, number, info, interval, firstInterval, new vliw(secondMin, secondMax), Eqfc.sqfd);
            // Links the representative back to this group; the ql7P override also passes the group
            // to each of its parts.
            representative.IYVc(this);
            representative.rl71 = anyMarked;
            // With mixed modes, AYVB is never called, so the representative keeps the mode its
            // constructor gave it.
            if (sameMode) {
                representative.AYVB((rli6)mode);
            }
            hashCode = base.GetHashCode();
        }

        public override int GetHashCode() => hashCode;
    }
}
