using System;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Support.Annotations;

namespace zaldaNia.Canvas.Input
{
	///<summary>
	/// Provides data for several touch related events.
	/// </summary>
	public class Touch2DEventArgs : EventArgs
	{
	    /// <summary>
	    /// All fields are read-only, so an instance cannot change after it has been raised to
	    /// handlers.
	    /// </summary>
	    private readonly PointD location;
	    private readonly TouchContact device;
	    private readonly int tapCount;
	    private readonly PointerEventKind eventType;

        ///<summary>
        /// Creates an instance for the specified event type, device and location.
        ///</summary>
        public Touch2DEventArgs(PointerEventKind eventType, PointD location, [NotNull] TouchContact device)
        {
            this.eventType = eventType;
            // Events made without a tap count always report zero taps.
            tapCount = 0;
            this.location = location;
            this.device = device;
        }

        ///<summary>
        ///Creates an instance for the specified event type, device, tap count and location.
        ///</summary>
        public Touch2DEventArgs(PointerEventKind eventType, PointD location, TouchContact device, int tapCount)
        {
            this.eventType = eventType;
            this.location = location;
            this.device = device;
            this.tapCount = tapCount;
        }

	    /// <summary>
	    /// Gets the event type.
        /// </summary>
        public PointerEventKind EventType
	    {
	        get { return eventType; }
	    }

	    /// <summary>
	    /// Gets the location.
	    /// </summary>
	    public PointD Location
	    {
	        get { return location; }
	    }

        /// <summary>
        /// Gets the device.
        /// </summary>
        [NotNull]
        public TouchContact Device
        {
            get { return device; }
        }

		
        ///<summary>
        /// Gets the tap count.
        ///</summary>
	    public int TapCount
	    {
	        get { return tapCount; }
	    }

		///<summary>
		/// Returns a formatted string for debugging purposes.
		///</summary>
		public override string ToString()
		{
			// Includes every property so that touch sequences can be followed in debug output.
			return "Touch2DEventArgs Type: " + EventType + " Location: " + Location + " Device:" + Device + " TapCount: " + TapCount;
		}
	}
}
