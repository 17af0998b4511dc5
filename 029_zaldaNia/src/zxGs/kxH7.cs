/*
 * Wraps a list of WxLX items behind read-only indexing, counting and enumeration, with separate
 * methods to insert, remove and clear. The list is kept as given, not copied, so changes made
 * through either reference are seen by both.
 */
using System;
using System.Collections;
using System.Reflection;
using zaldaNia.Utils;

namespace zxGs
{
    internal class kxH7 : IListEnumerable<WxLX>
    {
        private readonly System.Collections.Generic.IList<WxLX> bends;

        public kxH7() : this(new System.Collections.Generic.List<WxLX>()) {
        }

        /// <summary>
        /// Throws on a null list at once, so no other member has to check for it.
        /// </summary>
        public kxH7([Fxfb] System.Collections.Generic.IList<WxLX> bends) {
            if (bends == null) {
                throw new ArgumentNullException("bends");
            }

            this.bends = bends;
        }

        public WxLX this[int index] {
            get { return bends[index]; }
        }

        public int Count {
            get { return bends.Count; }
        }

        [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        IEnumerator IEnumerable.GetEnumerator() {
            return bends.GetEnumerator();
        }

        [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        System.Collections.Generic.IEnumerator<WxLX> System.Collections.Generic.IEnumerable<WxLX>.GetEnumerator() {
            return bends.GetEnumerator();
        }

        public void dxHU(int index, WxLX bend) {
            bends.Insert(index, bend);
        }

        /// <summary>
        /// The boolean from Remove is dropped, so removing an item that is not present changes
        /// nothing and reports nothing.
        /// </summary>
        public void wxHN(WxLX bend) {
            bends.Remove(bend);
        }

        public void BxHI() {
            bends.Clear();
        }
    }
}
