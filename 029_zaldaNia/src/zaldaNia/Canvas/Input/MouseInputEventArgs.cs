using zaldaNia.Canvas.Geometry.Structs;
using System;
using System.Windows.Input;

namespace zaldaNia.Canvas.Input
{
	/// <summary>
	/// Describes mouse-related events processed by an input mode.
	/// </summary>
	public class MouseInputEventArgs : EventArgs
	{
        /// <summary>
        /// All fields are readonly, so an instance never changes after construction.
        /// </summary>
        private readonly MouseEventKind eventType;
        private readonly PointD location;
		private readonly int clickCount;
		private readonly MouseButtonFlags buttonChanged;
        private readonly ModifierKeys modifierChanged;
        private readonly MouseButtonFlags buttonState;
        /// <summary>
        /// ModifierKeys is a flags enum, so the state can hold several keys at once, for example
        /// Control and Shift together.
        /// </summary>
        private readonly ModifierKeys modifierState;
		private readonly int mouseWheelDelta;

		///<summary>
		/// Instantiates a new instance describing a mouse event without a wheel delta.
		///</summary>
        ///<param name = "eventType">The type of the event.</param>
		///<param name = "location">The position of the mouse.</param>
		///<param name = "buttonChanged">The mouse button which state changed to cause this event.</param>
		///<param name = "modifierChanged">The modifier key that was changed to cause this event.</param>
		///<param name = "buttonState">The mouse button state after processing this event.</param>
		///<param name = "modifierState">Modifier key state after processing this event.</param>
		public MouseInputEventArgs(MouseEventKind eventType, PointD location,
			MouseButtonFlags buttonChanged, ModifierKeys modifierChanged, MouseButtonFlags buttonState, ModifierKeys modifierState)
		{
            // Events built through this constructor report a ClickCount and a WheelDelta of 0.
            this.eventType = eventType;
		    this.clickCount = 0;
			this.location = location;
			this.buttonChanged = buttonChanged;
            this.modifierChanged = modifierChanged;
			this.buttonState = buttonState;
			this.modifierState = modifierState;
			this.mouseWheelDelta = 0;
		}

		///<summary>
		/// Instantiates a new instance describing a mouse event with a wheel delta and a click count.
		///</summary>
        ///<param name = "eventType">The type of the event.</param>
		///<param name = "location">The position of the mouse.</param>
		///<param name = "buttonChanged">The mouse button which state changed to cause this event.</param>
        ///<param name = "modifierChanged">The modifier key that was changed to cause this event.</param>
		///<param name = "buttonState">The mouse button state after processing this event.</param>
		///<param name = "modifierState">Modifier key state after processing this event.</param>
		///<param name = "mouseWheelDelta">The mouse wheel rotation since the last event.</param>
		///<param name = "clickCount">The number of successive mouse clicks.</param>
		public MouseInputEventArgs(MouseEventKind eventType, PointD location, 
            MouseButtonFlags buttonChanged, ModifierKeys modifierChanged, MouseButtonFlags buttonState, ModifierKeys modifierState, int mouseWheelDelta, int clickCount)
		{
            // mouseWheelDelta comes before clickCount. Both are int, so arguments passed in
            // swapped order still compile.
            this.eventType = eventType;
		    this.location = location;
			this.buttonChanged = buttonChanged;
			this.modifierChanged = modifierChanged;
			this.buttonState = buttonState;
			this.modifierState = modifierState;
			this.mouseWheelDelta = mouseWheelDelta;
			this.clickCount = clickCount;
		}

		///<summary>
		/// Getter for the EventType property.
		///</summary>
		///<value>the type of mouse-based event that caused processing of this event.</value>
        public MouseEventKind EventType
        {
            get
            {
                return eventType;
            }
        }

		///<summary>
		/// Getter for the Location property.
		///</summary>
		///<value>The location of this event in Cartesian world coordinates.</value>
        public PointD Location
		{
			get { return location; }
		}

		///<summary>
		/// Getter for the click count property.
		///</summary>
		///<value>The number of successive mouse clicks of the corresponding mouse button.</value>
        public int ClickCount
		{
			get { return clickCount; }
		}

		///<summary>
		/// Getter for the WheelDelta property.
		///</summary>
		///<value>The mouse wheel rotation since the last event.</value>
        public int WheelDelta
		{
			get { return mouseWheelDelta; }
		}

		///<summary>
		/// Getter for the ChangedModifiers property.
		///</summary>
		///<value> All key modifiers changed as of this event.</value>
        public ModifierKeys ChangedModifiers
		{
			get { return modifierChanged; }
		}

		///<summary>
		/// Getter for the ChangedButtons property.
		///</summary>
		///<value> All mouse buttons changed as of this event.</value>
        public MouseButtonFlags ChangedButtons
		{
			get { return buttonChanged; }
		}

		///<summary>
		/// Getter for the ModifierState property.
		///</summary>
		///<value> The set of <see cref="ModifierKeys"/> that were pressed at the time this event occurred.</value>
        public ModifierKeys ModifierState
		{
			get { return modifierState; }
		}

		///<summary>
		/// Getter for the ButtonPressedState property.
		///</summary>
		///<value> The set of <see cref="MouseButtonFlags"/> that were pressed at the time this event occurred.</value>
        public MouseButtonFlags ButtonPressedState
		{
			get { return buttonState; }
		}

		///<summary>
        ///Returns an string representation of this instance.
		///</summary>
		///<returns>A string representation of the instance.</returns>
        public override string ToString()
		{
			// The prefix is fixed text rather than the type name, so subclasses print the same
			// label. ChangedButtons and ChangedModifiers are left out of the string.
			return "Mouse2DEventArgs " +
				"Type: " + EventType + " " +
				"Buttons pressed: " + ButtonPressedState + " " +
				"Modifiers State: " + ModifierState + " " +
				"Location: " + Location + " " +
				"WheelDelta: " + WheelDelta + " " +
				"ClickCount: " + ClickCount;
		}
	}
}
