/*
 * Supplies ready-made dVfz predicates for events of type T3y8, matching the event kind from N3ya
 * and the pointer index from x3yy.kVMz(). Private factories store their parameters in small
 * matcher objects and return delegates bound to them. The public static readonly fields are
 * created once when the type is initialized. Tap predicates also require the count from g3yZ to
 * reach a threshold. Events that are not T3y8 fail every predicate here.
 */
using System;

namespace zxGs
{
    public static class pVd9
    {
        private static dVfz ForEvent(vVBK eventType, int pointer)
        {
            EventMatcher matcher = new EventMatcher();
            matcher.EventType = eventType;
            matcher.Pointer = pointer;
            return new dVfz(matcher.Matches);
        }

        private static dVfz ForTaps(int tapCount, int pointer)
        {
            TapMatcher matcher = new TapMatcher();
            matcher.TapCount = tapCount;
            matcher.Pointer = pointer;
            return new dVfz(matcher.Matches);
        }

        [Fxfb]
        public static readonly dVfz iVdq = pVd9.ForEvent(vVBK.Moved, 0);
        /// <summary>
        /// A pointer of -1 matches a LostCapture event from any pointer. Only EventMatcher treats
        /// negative values this way; TapMatcher compares the pointer exactly.
        /// </summary>
        [Fxfb]
        public static readonly dVfz MVdO = pVd9.ForEvent(vVBK.LostCapture, -1);
        [Fxfb]
        public static readonly dVfz GVd7 = pVd9.ForEvent(vVBK.LostCapture, 0);
        [Fxfb]
        public static readonly dVfz PVdU = pVd9.ForEvent(vVBK.LostCapture, 1);
        [Fxfb]
        public static readonly dVfz fVdN = pVd9.ForEvent(vVBK.Down, 0);
        [Fxfb]
        public static readonly dVfz pVdI = pVd9.ForEvent(vVBK.Up, 0);
        [Fxfb]
        public static readonly dVfz MVdi = pVd9.ForTaps(1, 0);
        /// <summary>
        /// WVd6 and EVdv are built with identical arguments, as are pVdp and XVdX, so each pair
        /// accepts exactly the same events.
        /// </summary>
        [Fxfb]
        public static readonly dVfz WVd6 = pVd9.ForTaps(2, 0);
        [Fxfb]
        public static readonly dVfz EVdv = pVd9.ForTaps(2, 0);
        [Fxfb]
        public static readonly dVfz EVd2 = pVd9.ForEvent(vVBK.Exited, 0);
        [Fxfb]
        public static readonly dVfz oVdH = pVd9.ForEvent(vVBK.Entered, 0);
        [Fxfb]
        public static readonly dVfz dVdJ = pVd9.ForEvent(vVBK.LongPress, 0);
        [Fxfb]
        public static readonly dVfz vVd1 = pVd9.ForEvent(vVBK.Moved, 1);
        [Fxfb]
        public static readonly dVfz cVdk = pVd9.ForEvent(vVBK.Down, 1);
        [Fxfb]
        public static readonly dVfz HVdA = pVd9.ForEvent(vVBK.Up, 1);
        [Fxfb]
        public static readonly dVfz FVdT = pVd9.ForTaps(1, 1);
        [Fxfb]
        public static readonly dVfz pVdp = pVd9.ForTaps(2, 1);
        [Fxfb]
        public static readonly dVfz XVdX = pVd9.ForTaps(2, 1);
        [Fxfb]
        public static readonly dVfz sVdD = pVd9.ForEvent(vVBK.Exited, 1);
        [Fxfb]
        public static readonly dVfz wVdm = pVd9.ForEvent(vVBK.Entered, 1);
        [Fxfb]
        public static readonly dVfz fVds = pVd9.ForEvent(vVBK.LongPress, 1);

        private sealed class EventMatcher
        {
            public vVBK EventType;
            public int Pointer;

            internal bool Matches(object source, EventArgs e)
            {
                T3y8 args = e as T3y8;
                // A matcher whose EventType is the default vVBK value never matches. Example: a
                // matcher for pointer 1 rejects an event of the right kind coming from pointer 0.
                return args != null && this.EventType != default(vVBK) && args.N3ya() == this.EventType && (this.Pointer < 0 || args.x3yy.kVMz() == this.Pointer);
            }
        }

        private sealed class TapMatcher
        {
            public int TapCount;
            public int Pointer;

            internal bool Matches(object source, EventArgs e)
            {
                T3y8 args = e as T3y8;
                // At-least comparison: a tap count of 3 satisfies both the single-tap and
                // double-tap predicates for the same pointer. There is no default-kind guard here
                // because the kind is fixed to Tapped.
                return args != null && args.N3ya() == vVBK.Tapped && (args.g3yZ() >= this.TapCount && args.x3yy.kVMz() == this.Pointer);
            }
        }
    }
}
