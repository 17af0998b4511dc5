namespace zaldaNia.Canvas.Input
{
	using System;

	using zaldaNia.Canvas.Input;
	using zaldaNia.Canvas.Geometry;
	using zaldaNia.Canvas.Geometry.Structs;
	using System.Windows;
	using System.Windows.Input;

	/// <summary>
	/// Mutex acquisition result. Can be used to free the mutex.
	/// </summary>
	public sealed class MutexLock
	{
		private readonly MutexController controller;
		internal readonly IToggleableInputMode mutexOwner;
		/// <summary>
		/// Input modes queued for this lock; it is internal so MutexController can manage the
		/// queue.
		/// </summary>
		internal readonly System.Collections.Generic.IList<IToggleableInputMode> pendingOwners = new System.Collections.Generic.List<IToggleableInputMode>();

		internal MutexLock(
			[zaldaNia.Support.Annotations.NotNull] MutexController controller, 
			[zaldaNia.Support.Annotations.NotNull] IToggleableInputMode mutexOwner)	{
			this.controller = controller;
			this.mutexOwner = mutexOwner;
		}

		[zaldaNia.Support.Annotations.NotNull]
		public MutexController Controller {
			get {
				return controller;
			}
		}

		[zaldaNia.Support.Annotations.NotNull]
		public IToggleableInputMode MutexOwner {
			get {
				return mutexOwner;
			}
		}

		/// <summary>
		/// Hands the lock back to the controller that issued it; this lock holds no state of its
		/// own to clear.
		/// </summary>
		public void Release() {
			controller.ReleaseMutex(this);
		}
	}

	/// <summary>
	/// Event arguments for mouse input events.
	/// </summary>
	public class MouseInputEventArgs2 : EventArgs
	{
		private readonly Geometry.Structs.PointD location;
		private readonly ModifierKeys modifierState;
		private readonly IInputModeContext context;
		/// <summary>
		/// The only mutable field, so listeners can mark the event as consumed while it is being
		/// passed along.
		/// </summary>
		private bool handled;
		private readonly MouseButtonFlags mouseButton;
		private readonly int clickCount;

		/// <summary>
		/// Constructor.
		/// </summary>
		public MouseInputEventArgs2(PointD location, ModifierKeys modifierState) :
			this(InputModeContext2.Empty, location, modifierState) {
		}

		/// <summary>
		/// No button is given, and a click count of -1 marks the event as not identified as a
		/// click.
		/// </summary>
		public MouseInputEventArgs2(IInputModeContext context, PointD location, ModifierKeys modifierState) :
			this(context, location, modifierState, MouseButtonFlags.None, -1) {
		}

		public MouseInputEventArgs2(IInputModeContext context, PointD location, ModifierKeys modifierState, MouseButtonFlags mouseButton, int clickCount) {
			this.context = context;
			this.location = location;
			this.modifierState = modifierState;
			this.mouseButton = mouseButton;
			this.clickCount = clickCount;
		}

		/// <summary>
		/// Logical coordinates (world coordinates) of the event.
		/// </summary>
		public Geometry.Structs.PointD Location {
			get {
				return location;
			}
		}

		public IInputModeContext Context {
			get {
				return context;
			}
		}

		/// <summary>
		/// The state of key modifiers (<see cref="P:System.Windows.Input.Keyboard.Modifiers"/>) at the time of
		/// this event.
		/// </summary>
		public ModifierKeys ModifierState {
			get {
				return modifierState;
			}
		}

		/// <summary>
		/// Indicates if the event has been processed by a registered event listener.
		/// </summary>
		public bool Handled {
			get {
				return handled;
			}
			set {
				handled = value;
			}
		}

		/// <summary>
		/// The mouse button that triggered the mouse event or
		/// <see cref="F:zaldaNia.Canvas.MouseButtonFlags.None"/>, if the event was synthesized
		/// or the mouse button is irrelevant.
		/// </summary>
		/// <seealso cref="P:zaldaNia.Canvas.Input.MouseInputEventArgs2.ClickCount"/>
		public MouseButtonFlags MouseButton {
			get
			{
				return mouseButton;
			}
		}

		/// <summary>
		/// The number of consecutive clicks or <code>-1</code>
		/// if this event could not be identified as a click. 
		/// </summary>
		public int ClickCount {
			get
			{
				return clickCount;
			}
		}
	}
}
