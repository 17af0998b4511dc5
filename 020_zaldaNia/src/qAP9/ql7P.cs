/*
 * A Tl2q that can carry a list of sl2H parts. Interval updates through bYV0 and group assignment
 * through IYVc are forwarded to each part. Construction sets rl71 when any part reports wl2V. It
 * also holds a numeric value, a marked flag and a group reference, each with a plain getter and
 * setter.
 */
namespace qAP9 {
    using System.Collections.Generic;
    using zaldaNia.Algorithms;

    public class ql7P : Tl2q {

        private readonly Edge edge;
        private IList<object> parts;
        private double value = 0.0;
        private bool marked = false;
        private Ul7q group;
        /// <summary>
        /// Set from the parts at construction; Ul7q.fYhz ORs it across members to mark its
        /// representative.
        /// </summary>
        internal bool rl71;

        public ql7P(Edge edge, int number, hqSe info, vliw groupInterval, vliw firstInterval, vliw secondInterval, IList<object> parts) : base(edge, number, info, groupInterval, firstInterval, secondInterval) {
            this.edge = edge;
            this.parts = parts;
            // A null list is allowed here; bYV0, IYVc and EYRV treat it as having no parts.
            if (parts != null) {
                var cursor = mqf8.c<object>(parts);
                while (cursor.HasNext()) {
                    var part = (sl2H)cursor.Next();
                    // Stops at the first part with wl2V set, since one part is enough to set rl71.
                    if (part.wl2V) {
                        rl71 = true;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Leaves parts null, so this instance has no parts and EYRV returns 0.
        /// </summary>
        public ql7P(Edge edge, int number, AA4F data) : base(edge, number, data) {
            this.edge = edge;
        }

        public virtual Edge SjnK => edge;

        /// <summary>
        /// The field returned here is written only by mYRA; IYVc hands its group to the base class
        /// and the parts but does not set this field.
        /// </summary>
        internal virtual Ul7q LYRH() => group;

        internal virtual void mYRA(Ul7q group) => this.group = group;

        /// <summary>
        /// Applies the new interval to the base and then to each part, so the parts follow their
        /// owner's interval.
        /// </summary>
        internal override void bYV0(vliw interval) {
            base.bYV0(interval);
            if (parts != null) {
                var cursor = parts.GetEnumerator();
                while (cursor.MoveNext()) ((sl2H)cursor.Current).bYV0(interval);
            }
        }

        public virtual int EYRV() => parts != null ? parts.Count : 0;

        public virtual sl2H oYRq(int index) => (sl2H)parts[index];

        public override void IYVc(Ul7q group) {
            base.IYVc(group);
            if (parts != null) {
                var cursor = parts.GetEnumerator();
                while (cursor.MoveNext()) ((sl2H)cursor.Current).IYVc(group);
            }
        }

        internal virtual double kYRl() => value;

        internal virtual void JYRh(double value) => this.value = value;

        public virtual bool PYRG() => marked;

        public virtual void DYRP(bool marked) => this.marked = marked;
    }
}
