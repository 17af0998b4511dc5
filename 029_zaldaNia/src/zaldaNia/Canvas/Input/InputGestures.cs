using System.Windows.Input;

namespace zaldaNia.Canvas.Input
{
	/// <summary>
	/// Provides access to commonly used input gestures.
	/// </summary>
	public static class InputGestures
	{
		
		/// <summary>
		/// IInputGesture implementation for a trigger that applies if the Escape character is typed.
		/// </summary>
		public static readonly IEventFilter EscapeTyped = new KeyEventTrigger((char)27);

		/// <summary>
		/// IInputGesture implementation for a trigger that applies if ANY keyboard press event is received.
		/// </summary>
		public static readonly IEventFilter KeyPressed = new KeyStateGesture(KeyEventKind.Pressed);

		/// <summary>
		/// IInputGesture implementation for a trigger that applies if ANY keyboard type event is received.
		/// </summary>
		public static readonly IEventFilter KeyTyped = new KeyStateGesture(KeyEventKind.Typed);

		/// <summary>
		/// IInputGesture implementation for a trigger that applies if ANY keyboard release event is received.
		/// </summary>
		public static readonly IEventFilter KeyReleased = new KeyStateGesture(KeyEventKind.Released);
		
		/// <summary>
		/// IInputGesture implementation for a trigger that applies if the Escape key is pressed.
		/// </summary>
		public static readonly IEventFilter EscapePressed = new KeyEventTrigger(KeyEventKind.Pressed,Key.Escape);

		/// <summary>
		/// IInputGesture implementation for a trigger that applies if the Delete key is pressed.
		/// </summary>
		public static readonly IEventFilter DeletePressed = new KeyEventTrigger(KeyEventKind.Pressed, Key.Delete);

		/// <summary>
		/// IInputGesture implementation for a trigger that applies if the Escape key is released.
		/// </summary>
		public static readonly IEventFilter EscapeReleased = new KeyEventTrigger(KeyEventKind.Released,Key.Escape);

		/// <summary>
		/// IInputGesture implementation for a trigger that applies if ANY shift key press event is received.
		/// </summary>
		public static readonly IEventFilter ShiftPressed = new ModifierGesture(ModifierKeys.Shift);

		/// <summary>
		/// IInputGesture implementation for a trigger that applies if ANY alt key press event is received.
		/// </summary>
		public static readonly IEventFilter AltPressed = new ModifierGesture(ModifierKeys.Alt);
		
		/// <summary>
		/// IInputGesture implementation for a trigger that applies if ANY control key press event is received.
		/// </summary>
		public static readonly IEventFilter ControlPressed = new ModifierGesture(ModifierKeys.Control);

		
		/// <summary>
		/// IInputGesture implementation for a trigger that applies if the left or the right shift key is pressed.
		/// </summary>
		public static readonly IEventFilter ShiftDown = EventRecognizerExtensions.Or(new KeyEventTrigger(KeyEventKind.Pressed, Key.LeftShift), new KeyEventTrigger(KeyEventKind.Pressed,Key.RightShift));
		/// <summary>
		/// IInputGesture implementation for a trigger that applies if the left or the right shift key is released.
		/// </summary>
		public static readonly IEventFilter ShiftUp = EventRecognizerExtensions.Or(new KeyEventTrigger(KeyEventKind.Released, Key.LeftShift), new KeyEventTrigger(KeyEventKind.Released, Key.RightShift));
		/// <summary>
		/// IInputGesture implementation for a trigger that applies if the left or the right control key is pressed.
		/// </summary>
		public static readonly IEventFilter CtrlDown = EventRecognizerExtensions.Or(new KeyEventTrigger(KeyEventKind.Pressed, Key.LeftCtrl), new KeyEventTrigger(KeyEventKind.Pressed, Key.RightCtrl));
		/// <summary>
		/// IInputGesture implementation for a trigger that applies if the left or the right control key is released.
		/// </summary>
		public static readonly IEventFilter CtrlUp = EventRecognizerExtensions.Or(new KeyEventTrigger(KeyEventKind.Released, Key.LeftCtrl), new KeyEventTrigger(KeyEventKind.Released, Key.RightCtrl));

		private class KeyStateGesture : IEventFilter
		{
			private readonly KeyEventKind eventKind;

			public KeyStateGesture(KeyEventKind eventKind)
			{
				this.eventKind = eventKind;
			}

			/// <summary>
			/// Any key event of the configured kind matches, whatever the key.
			/// </summary>
			public bool Filter(object eventSource, System.EventArgs eventArg)
			{
				if (eventArg is CanvasKeyEventArgs)
				{
					var keyEventArgs = (CanvasKeyEventArgs)eventArg;
					if (keyEventArgs.EventType == eventKind)
					{
						return true;
					}
				}
				return false;
			}
		}

		private class ModifierGesture : IEventFilter
		{
			private readonly ModifierKeys modifiers;

			internal ModifierGesture(ModifierKeys modifiers)
			{
				this.modifiers = modifiers;
			}

			public bool Filter(object eventSource, System.EventArgs eventArg)
			{
				if (eventArg is MouseInputEventArgs)
				{
					// Subset test: additional held modifiers still match, so Shift also matches
					// Shift+Ctrl.
					return (((MouseInputEventArgs)eventArg).ModifierState & modifiers) == modifiers;
				}
				if (eventArg is CanvasKeyEventArgs)
				{
					return (((CanvasKeyEventArgs)eventArg).Modifiers & modifiers) == modifiers;
				}
				// Events that carry no modifier state never match.
				return false;
			}
		}
	}
}
