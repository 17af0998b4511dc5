/*
 * Builds dVfz predicates, each taking a source and EventArgs and returning a bool, from WPF input
 * gestures, and combines such predicates with AND and OR. Every factory stores its inputs in a
 * small private matcher object and returns a delegate bound to that object's Matches method. The
 * captured gesture or array therefore lives as long as the returned delegate. The combinators test
 * their predicates in array order and stop at the first one that decides the result.
 */
using System;
using System.Windows.Input;

namespace zxGs
{
    public static class RVdn
    {
        [Fxfb]
        public static dVfz Create([Fxfb] InputGesture gesture)
        {
            GestureMatcher matcher = new GestureMatcher();
            matcher.Gesture = gesture;
            return new dVfz(matcher.Matches);
        }

        [Fxfb]
        public static dVfz iVdF([Fxfb] params dVfz[] recognizers)
        {
            AllMatcher matcher = new AllMatcher();
            // The array is stored by reference, so later changes to the caller's array change what
            // the combined predicate tests.
            matcher.Recognizers = recognizers;
            return new dVfz(matcher.Matches);
        }

        [Fxfb]
        public static dVfz vVdh([Fxfb] params dVfz[] recognizers)
        {
            AnyMatcher matcher = new AnyMatcher();
            matcher.Recognizers = recognizers;
            return new dVfz(matcher.Matches);
        }

        private static bool AlwaysTrue(object source, EventArgs e)
        {
            return true;
        }

        private static bool AlwaysFalse(object source, EventArgs e)
        {
            return false;
        }

        /// <summary>
        /// Two constant predicates: uVdu accepts every event and EVdz rejects every event, whatever
        /// the arguments.
        /// </summary>
        [Fxfb]
        public static readonly dVfz uVdu = new dVfz(RVdn.AlwaysTrue);
        [Fxfb]
        public static readonly dVfz EVdz = new dVfz(RVdn.AlwaysFalse);

        private sealed class GestureMatcher
        {
            public InputGesture Gesture;

            internal bool Matches(object source, EventArgs e)
            {
                // Events that are not InputEventArgs fall through to true, so a gesture predicate
                // only rejects real input events that fail to match the gesture.
                InputEventArgs inputArgs = e as InputEventArgs;
                if (inputArgs != null)
                    return this.Gesture.Matches(source, inputArgs);
                return true;
            }
        }

        private sealed class AllMatcher
        {
            public dVfz[] Recognizers;

            /// <summary>
            /// All must hold: an empty array yields true, and evaluation stops at the first
            /// predicate that returns false, so later predicates are not called.
            /// </summary>
            internal bool Matches(object source, EventArgs e)
            {
                dVfz[] recognizers = this.Recognizers;
                int index = 0;
                while (index < recognizers.Length)
                {
                    if (!recognizers[index](source, e))
                        return false;
                    index++;
                }
                return true;
            }
        }

        private sealed class AnyMatcher
        {
            public dVfz[] Recognizers;

            /// <summary>
            /// Any may hold: an empty array yields false, and evaluation stops at the first
            /// predicate that returns true.
            /// </summary>
            internal bool Matches(object source, EventArgs e)
            {
                dVfz[] recognizers = this.Recognizers;
                int index = 0;
                while (index < recognizers.Length)
                {
                    if (recognizers[index](source, e))
                        return true;
                    index++;
                }
                return false;
            }
        }
    }
}
