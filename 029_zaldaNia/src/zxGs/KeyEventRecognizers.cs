using System;
using System.Windows;
using System.Windows.Input;
using zaldaNia.Annotations;

namespace zxGs
{
   /// <summary>
    /// Utility class providing event recognizers for key events and modifier states.
    /// </summary>
    public static class KeyEventRecognizers
    {
        #region Input mode support

        /// <summary>
        /// Matches any event of type KVf4 whose key state equals the given one, regardless of key
        /// or modifiers.
        /// </summary>
        private static dVfz CreateKeyStateRecognizer(gVLP requiredState)
        {
            return new dVfz(
                (sender, args) => args is KVf4 && ((KVf4) args).KVf9() == requiredState
                );
        }

        /// <summary>
        /// Each known event argument type is checked for its modifier flags. The requirement is a
        /// subset test, so extra held modifiers still match, and an unknown type never matches.
        /// </summary>
        private static dVfz CreateModifierRecognizer(ModifierKeys requiredState)
        {
            return new dVfz(
                (sender, args) =>
                    {
                        if (args is I3LX)
                        {
                            // With ModifierKeys.None as the requirement, this test is always true.
                            return (((I3LX)args).A3yx() & requiredState) == requiredState;
                        }

                        if (args is f3bg)
                        {
                            return (((f3bg)args).D3b0() & requiredState) == requiredState;
                        }

                        if (args is T3y8)
                        {
                            return (((T3y8)args).V3y5() & requiredState) == requiredState;
                        }

                        if (args is KVf4)
                        {
                            return (((KVf4)args).dVfi() & requiredState) == requiredState;
                        }

                        return false;
                    }
                );
        }

        [Fxfb]
        public static dVfz CreateKeyRecognizer(gVLP keyEventState, Key key, ModifierKeys modifiers = ModifierKeys.None)
        {
            return CreateKeyEventRecognizer(keyEventState, key, modifiers, String.Empty);
        }

        [Fxfb]
        public static dVfz CreateCharacterRecognizer(char c)
        {
            return CreateTextRecognizer(c.ToString());
        }

        [Fxfb]
        public static dVfz CreateTextRecognizer([CanBeNull] string text)
        {
            return CreateKeyEventRecognizer(gVLP.Text, Key.None, ModifierKeys.None, text);
        }

        /// <summary>
        /// The event's state must equal keyState. Text events compare the typed text, and press or
        /// release events compare the key. In both cases the modifiers only need to be included,
        /// not matched exactly.
        /// </summary>
        private static dVfz CreateKeyEventRecognizer(gVLP keyState, Key key, ModifierKeys modifiers, string text)
        {
            return new dVfz(
                (sender, args) =>
                {
                    if (args is KVf4)
                    {
                        var e = ((KVf4)args);
                        if (e.KVf9() == keyState)
                        {
                            switch (e.KVf9())
                            {
                                case gVLP.Text:
                                {
                                    if ((e.dVfi() & modifiers) == modifiers)
                                    {
                                        // Ordinal string equality, so a recognizer with an empty
                                        // text only matches an empty text input.
                                        return e.MVfI == text;
                                    }
                                    break;
                                }
                                case gVLP.Pressed:
                                case gVLP.Release:
                                {
                                    if ((e.dVfi() & modifiers) == modifiers)
                                    {
                                        return e.cVf7() == key;
                                    }
                                    break;
                                }
                            }
                        }
                    }

                    return false;
                }
                );
        }
        #endregion

        /// <summary>
        /// Represents typing the Escape character (U+001B).
        /// </summary>
        [Fxfb]
        public static readonly dVfz EscapeTyped = CreateCharacterRecognizer((char)0x1B);

        /// <summary>
        /// Represents the key down event. This applies to all keys.
        /// </summary>
        [Fxfb]
        public static readonly dVfz KeyPressed = CreateKeyStateRecognizer(gVLP.Pressed);

        /// <summary>
        /// Represents the text input event. This applies to all keys.
        /// </summary>
        [Fxfb]
        public static readonly dVfz KeyTyped = CreateKeyStateRecognizer(gVLP.Text);

        /// <summary>
        /// Represents the key up event. This applies to all keys.
        /// </summary>
        [Fxfb]
        public static readonly dVfz KeyReleased = CreateKeyStateRecognizer(gVLP.Release);

        /// <summary>
        /// Represents pressing the Escape key.
        /// </summary>
        [Fxfb]
        public static readonly dVfz EscapePressed = CreateKeyRecognizer(gVLP.Pressed, Key.Escape);

        /// <summary>
        /// Represents pressing the Delete key.
        /// </summary>
        [Fxfb]
        public static readonly dVfz DeletePressed = CreateKeyRecognizer(gVLP.Pressed, Key.Delete);

        /// <summary>
        /// Represents releasing the Escape key.
        /// </summary>
        [Fxfb]
        public static readonly dVfz EscapeReleased = CreateKeyRecognizer(gVLP.Release, Key.Escape);

        /// <summary>
        /// Represents the SHIFT key modifier.
        /// </summary>
        [Fxfb]
        public static readonly dVfz ShiftModifier = CreateModifierRecognizer(ModifierKeys.Shift);

        /// <summary>
        /// Represents the ALT key modifier.
        /// </summary>
        [Fxfb]
        public static readonly dVfz AltModifier = CreateModifierRecognizer(ModifierKeys.Alt);

        /// <summary>
        /// Represents the CONTROL key modifier.
        /// </summary>
        [Fxfb]
        public static readonly dVfz ControlModifier = CreateModifierRecognizer(ModifierKeys.Control);

        /// <summary>
        /// Represents pressing the left or right shift key.
        /// </summary>
        [Fxfb]
        public static readonly dVfz ShiftPressed = Agmq.BgmU(CreateKeyRecognizer(gVLP.Pressed, Key.LeftShift), CreateKeyRecognizer(gVLP.Pressed, Key.RightShift));

        /// <summary>
        /// Represents releasing the left or right shift key.
        /// </summary>
        [Fxfb]
        public static readonly dVfz ShiftReleased = Agmq.BgmU(CreateKeyRecognizer(gVLP.Release, Key.LeftShift), CreateKeyRecognizer(gVLP.Release, Key.RightShift));

        /// <summary>
        /// Represents pressing the left or right control key.
        /// </summary>
        [Fxfb]
        public static readonly dVfz ControlPressed = Agmq.BgmU(CreateKeyRecognizer(gVLP.Pressed, Key.LeftCtrl), CreateKeyRecognizer(gVLP.Pressed, Key.RightCtrl));

        /// <summary>
        /// Represents releasing the left or right control key.
        /// </summary>
        [Fxfb]
        public static readonly dVfz ControlReleased = Agmq.BgmU(CreateKeyRecognizer(gVLP.Release, Key.LeftCtrl), CreateKeyRecognizer(gVLP.Release, Key.RightCtrl));
    }
}
