using System;
using System.Windows.Input;
using zaldaNia.Canvas.Geometry.Structs;

namespace zaldaNia.Canvas.Input
{


	///<summary>
	/// Provides access to touch device specific properties.
	///</summary>
	public class TouchContact
	{
	    private readonly int deviceIndex;
		private TouchDevice originalDevice;
	    private PointD lastViewCoordinate;
	    private DateTime lastEventTime;
	    private bool isDown;

        ///<summary>
        /// Creates an instance for a given device index.
		/// Only used internally.
        ///</summary>
		internal TouchContact(int index, TouchDevice device)
        {
            // The index is fixed for the life of the contact; index 0 marks the primary contact.
            deviceIndex = index;
            originalDevice = device;
		    // A contact is created when a touch goes down, so it starts pressed.
		    IsDown = true;
		}

		///<summary>
		/// Gets or sets the original device for which this instance was created.
		/// </summary>
		public TouchDevice OriginalDevice
		{
			get { return originalDevice; }
			set { originalDevice=value; }
		}
        
        /// <summary>
        /// Gets the device index. Index of the first touch is  0, index of the second touch is 1. 
        /// </summary>
        public int DeviceIndex
	    {
	        get { return deviceIndex; }
	    }

	    /// <summary>
	    /// Gets whether this is the primary device which is always DeviceIndex of 0.
	    /// </summary>
	    public bool IsPrimaryDevice
	    {
            get { return deviceIndex == 0; }
	    }

	    /// <summary>
	    /// Gets the last view coordinate reported by this device.
	    /// </summary>
	    public PointD LastViewCoordinate
	    {
	        get { return lastViewCoordinate; }
	        internal set { lastViewCoordinate = value; }
	    }

	    /// <summary>
	    /// Gets the time at which an event was received for this device the last time.
	    /// </summary>
	    public DateTime LastEventTime
	    {
	        get { return lastEventTime; }
	        internal set { lastEventTime = value; }
	    }

	    /// <summary>
	    /// Returns <code>true</code> if this touch device is currently pressed.
		/// </summary>
	    public bool IsDown
	    {
	        get { return isDown; }
            internal set { isDown = value; }
		}

		internal void CaptureDevice(CanvasControl canvasControl)
		{
			// Capture goes to the content host, not to the control itself, with SubTree mode so
			// child elements still get the events.
			CanvasContentHost canvasContentHost = canvasControl.GetContentHost();
			// Capturing only when not already captured avoids repeated capture calls during a
			// drag.
			if (originalDevice.Captured != canvasContentHost)
			{
				originalDevice.Capture(canvasContentHost, CaptureMode.SubTree);
			}
		}

		internal void ReleaseCapture(CanvasControl canvasControl)
		{
			CanvasContentHost canvasContentHost = canvasControl.GetContentHost();
			// Release only when this host holds the capture, so a capture taken by another element
			// is left untouched.
			if (originalDevice.Captured == canvasContentHost)
			{
				originalDevice.Capture(null);
			}
		}
	}
}
