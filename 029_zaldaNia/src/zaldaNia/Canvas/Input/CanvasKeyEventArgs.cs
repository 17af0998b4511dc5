using System;
using System.Windows.Input;

namespace zaldaNia.Canvas.Input
{
    ///<summary>
    /// Provides data for keyboard press, release and type events.
    ///</summary>
	public class CanvasKeyEventArgs : EventArgs
	{
	    private readonly KeyEventKind eventType;
	    private readonly Key keyCode;
	    private readonly String keyValue;
	    private readonly ModifierKeys modifiers;
	    /// <summary>
	    /// The only mutable member; handlers set it to stop further processing of the event.
	    /// </summary>
	    private bool handled;


        ///<summary>
        /// Gets the event type.
        ///</summary>
        public KeyEventKind EventType
	    {
	        get { return eventType; }
	    }

        ///<summary>
        ///Creates an instance of this class to be used in combination with the given event args.
        ///</summary>  
        ///<seealso cref="CanvasKeyEventArgs(KeyEventKind,System.Windows.Input.KeyEventArgs)"/>
        ///<seealso cref="CanvasKeyEventArgs(System.Windows.Input.TextCompositionEventArgs)"/>
		public CanvasKeyEventArgs(KeyEventKind type, KeyEventArgs args)
		{
            eventType = type;
		    keyCode = args.Key;
		    // Modifiers are read from the global keyboard state at creation time, not from the
		    // event.
		    modifiers = Keyboard.Modifiers;
		    // Pressed and released events carry an empty text, so code that compares text must
		    // check the event type first.
		    keyValue = ""; //Key press and release events do not supply the text.
		}

	    /// <summary>
	    /// Indicates whether this event has been consumed.
	    /// </summary>
	    public bool Handled
	    {
	        get { return handled; }
	        set { handled = value; }
	    }

	    ///<summary>
		///Creates an instance to be used in combination with a text composition event.
		///</summary>  
		///<seealso cref="CanvasKeyEventArgs(KeyEventKind,System.Windows.Input.KeyEventArgs)"/>
		///<seealso cref="CanvasKeyEventArgs(System.Windows.Input.TextCompositionEventArgs)"/>
        public CanvasKeyEventArgs(TextCompositionEventArgs e)
        {
            modifiers = Keyboard.Modifiers;
            eventType = KeyEventKind.Typed;
            // Type events carry text only; the key code is always None.
            keyCode = Key.None;
            keyValue = e.Text;
        }

        ///<summary>
        ///Gets the key code for Press and Release events. 
        ///</summary>
        public Key KeyCode
        {
            get { return keyCode; }
        }

        /// <summary>
        /// Gets the key value for Type events.
        /// </summary>
		public String KeyValue
        {
            get { return keyValue; }
        }

	    ///<summary>
	    ///Gets the key modifier state.
	    ///</summary>
	    public ModifierKeys Modifiers
	    {
	        get { return modifiers; }
	    }
	}
}
