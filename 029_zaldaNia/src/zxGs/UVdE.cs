/*
 * Supplies ready-made dVfz predicates for events of type I3LX, each testing the event kind from
 * H3LD and, for some, a button set or the click count s3Ln. Private factories put their parameters
 * into small matcher objects and return delegates bound to them. The public static readonly fields
 * are built once, when the type is initialized, and are then shared. Events that are not I3LX fail
 * every predicate here. Button tests use P3yc in ChangedButtonsMatcher, MultiClickMatcher and
 * IsLostCaptureWithButton, and I3yV in PressedButtonsMatcher. Flag containment and exact equality
 * are used in different places.
 */
using System;

namespace zxGs
{
    public static class UVdE
    {
        private static dVfz ForEventType(
          bVdW eventType)
        {
            UVdE.EventTypeMatcher matcher = new UVdE.EventTypeMatcher();
            matcher.EventType = eventType;
            return new dVfz(matcher.Matches);
        }

        private static dVfz ForMultiClick(WVdP button)
        {
            UVdE.MultiClickMatcher matcher = new UVdE.MultiClickMatcher();
            matcher.Button = button;
            return new dVfz(matcher.Matches);
        }

        private static dVfz ForClickCount(int count)
        {
            UVdE.ClickCountMatcher matcher = new UVdE.ClickCountMatcher();
            matcher.Count = count;
            return new dVfz(matcher.Matches);
        }

        /// <summary>
        /// Produces a predicate that matches when the kind equals eventType, P3yc contains every
        /// flag in required, and P3yc contains no flag in excluded. Example: with required Left and
        /// excluded None, an event whose P3yc is Left|Right gives (Left|Right)&amp;Left == Left and
        /// anything &amp; None == None, so it matches.
        /// </summary>
        private static dVfz ForChangedButtons(bVdW eventType, WVdP required, WVdP excluded = WVdP.None)
        {
            UVdE.ChangedButtonsMatcher matcher = new UVdE.ChangedButtonsMatcher();
            matcher.EventType = eventType;
            matcher.Required = required;
            matcher.Excluded = excluded;
            return new dVfz(matcher.Matches);
        }

        /// <summary>
        /// Works like ForChangedButtons, but tests the button set from I3yV instead of P3yc.
        /// </summary>
        private static dVfz ForPressedButtons(
          bVdW eventType,
          WVdP required,
          WVdP excluded = WVdP.None)
        {
            UVdE.PressedButtonsMatcher matcher = new UVdE.PressedButtonsMatcher();
            matcher.EventType = eventType;
            matcher.Required = required;
            matcher.Excluded = excluded;
            return new dVfz(matcher.Matches);
        }

        [Fxfb]
        public static readonly dVfz UVdg = ForEventType(bVdW.Moved);
        [Fxfb]
        public static readonly dVfz jVdS = new dVfz(UVdE.Predicates.Instance.IsMoveOrEnter);
        [Fxfb]
        public static readonly dVfz Pressed = ForEventType(bVdW.Pressed);
        [Fxfb]
        public static readonly dVfz aVd0 = ForEventType(bVdW.Released);
        [Fxfb]
        public static readonly dVfz dVde = ForEventType(bVdW.LostCapture);
        [Fxfb]
        public static readonly dVfz uVdM = new dVfz(UVdE.Predicates.Instance.IsLostCaptureWithButton);
        [Fxfb]
        public static readonly dVfz MVdB = UVdE.ForChangedButtons(bVdW.Clicked, WVdP.Left);
        /// <summary>
        /// Uses at-least comparison: yVdb accepts any click count of 1 or more, so double clicks
        /// also satisfy it, and PVdR needs 2 or more.
        /// </summary>
        [Fxfb]
        public static readonly dVfz yVdb = UVdE.ForClickCount(1);
        [Fxfb]
        public static readonly dVfz PVdR = UVdE.ForClickCount(2);
        [Fxfb]
        public static readonly dVfz jVdG = UVdE.ForChangedButtons(bVdW.Clicked, WVdP.Right);
        [Fxfb]
        public static readonly dVfz GVdK = UVdE.ForChangedButtons(bVdW.Clicked, WVdP.Middle);
        /// <summary>
        /// Needs a click count above 1 and P3yc exactly equal to the button. A multi-click that
        /// reports Left|Right therefore does not match wVdj.
        /// </summary>
        [Fxfb]
        public static readonly dVfz wVdj = UVdE.ForMultiClick(WVdP.Left);
        [Fxfb]
        public static readonly dVfz yVd8 = UVdE.ForMultiClick(WVdP.Right);
        [Fxfb]
        public static readonly dVfz vVda = UVdE.ForMultiClick(WVdP.Middle);
        [Fxfb]
        public static readonly dVfz zVdf = UVdE.ForChangedButtons(bVdW.Pressed, WVdP.Left);
        [Fxfb]
        public static readonly dVfz IVdd = UVdE.ForChangedButtons(bVdW.Released, WVdP.Left);
        [Fxfb]
        public static readonly dVfz HVdL = UVdE.ForChangedButtons(bVdW.Pressed, WVdP.Right);
        [Fxfb]
        public static readonly dVfz iVdy = UVdE.ForChangedButtons(bVdW.Released, WVdP.Right);
        [Fxfb]
        public static readonly dVfz fVdZ = UVdE.ForEventType(bVdW.Dragged);
        /// <summary>
        /// These drag predicates test I3yV rather than P3yc, so a drag matches when the required
        /// button appears in that set.
        /// </summary>
        [Fxfb]
        public static readonly dVfz fVdl = UVdE.ForPressedButtons(bVdW.Dragged, WVdP.Left);
        [Fxfb]
        public static readonly dVfz tVdr = UVdE.ForEventType(bVdW.Exited);
        [Fxfb]
        public static readonly dVfz IVdo = UVdE.ForEventType(bVdW.Entered);
        [Fxfb]
        public static readonly dVfz xVd5 = UVdE.ForPressedButtons(bVdW.Dragged, WVdP.Right);
        [Fxfb]
        public static readonly dVfz AVd4 = UVdE.ForPressedButtons(bVdW.Dragged, WVdP.Middle);

        [Serializable]
        private sealed class Predicates
        {
            /// <summary>
            /// One shared instance, so the delegates in jVdS and uVdM are bound to the same object.
            /// </summary>
            public static readonly Predicates Instance = new Predicates();

            internal bool IsMoveOrEnter(object source, EventArgs e)
            {
                I3LX args = e as I3LX;
                if (args != null)
                {
                    switch (args.H3LD())
                    {
                        case bVdW.Moved:
                        case bVdW.Dragged:
                        case bVdW.Entered:
                            return true;
                    }
                }
                return false;
            }

            internal bool IsLostCaptureWithButton(object source, EventArgs e)
            {
                I3LX args = e as I3LX;
                return args != null && args.H3LD() == bVdW.LostCapture && args.P3yc() != WVdP.None;
            }
        }

        private sealed class EventTypeMatcher
        {
            public bVdW EventType;

            internal bool Matches(object source, EventArgs e)
            {
                I3LX args = e as I3LX;
                // A matcher whose EventType is the default bVdW value never matches, even when the
                // event reports that kind.
                return this.EventType != default(bVdW) && args != null && args.H3LD() == this.EventType;
            }
        }

        private sealed class MultiClickMatcher
        {
            public WVdP Button;

            internal bool Matches(object source, EventArgs e)
            {
                I3LX args = e as I3LX;
                // Uses exact equality on the button, not flag containment as in
                // ChangedButtonsMatcher.
                return args != null && args.H3LD() == bVdW.Clicked && (args.s3Ln() > 1 && args.P3yc() == this.Button);
            }
        }

        private sealed class ClickCountMatcher
        {
            public int Count;

            internal bool Matches(object source, EventArgs e)
            {
                I3LX args = e as I3LX;
                // A click count of 3 satisfies both a Count of 1 and a Count of 2.
                return args != null && args.H3LD() == bVdW.Clicked && args.s3Ln() >= this.Count;
            }
        }

        private sealed class ChangedButtonsMatcher
        {
            public bVdW EventType;
            public WVdP Required;
            public WVdP Excluded;

            internal bool Matches(object source, EventArgs e)
            {
                I3LX args = e as I3LX;
                // First requires the matching kind and all required flags; only then does the
                // excluded test decide the result.
                if (args != null && args.H3LD() == this.EventType && (args.P3yc() & this.Required) == this.Required)
                    return (args.P3yc() & this.Excluded) == WVdP.None;
                return false;
            }
        }

        private sealed class PressedButtonsMatcher
        {
            public bVdW EventType;
            public WVdP Required;
            public WVdP Excluded;

            internal bool Matches(object source, EventArgs e)
            {
                I3LX args = e as I3LX;
                // Same containment logic as ChangedButtonsMatcher, applied to I3yV.
                if (args != null && args.H3LD() == this.EventType && (args.I3yV() & this.Required) == this.Required)
                    return (args.I3yV() & this.Excluded) == WVdP.None;
                return false;
            }
        }
    }
}
