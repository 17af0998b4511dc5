using System;
using System.Reflection;
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows.Input;
using zaldaNia.Support;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas.Input;

namespace zaldaNia.Canvas
{
	public partial class CanvasControl : Control, ILookupSource
	{
		#region Events

		#region Viewport

		/// <summary>
		/// This event is raised when the viewport has changed.
		/// </summary>
		/// <seealso cref="Viewport"/>
		[Obfuscation(StripAfterObfuscation = false, Exclude = true)]
		public event PropertyChangedEventHandler ViewportChanged
		{
			// ViewportChanged shares its backing delegate with propertyChanged, so subscribers
			// receive every notification raised through that delegate.
			add { propertyChanged += value; }
			remove { propertyChanged -= value; }
		}

		#endregion
			
		#region Mouse input events

		/// <summary>
		/// This event is raised if the mouse is moved while a button is down.
		/// </summary>
		[Obfuscation(StripAfterObfuscation = false, Exclude = true)]
		public event PointerEventHandler Mouse2DDragged
		{
			add { mouse2DDraggedHandler += value; }
			remove { mouse2DDraggedHandler -= value; }
		}

		/// <summary>
		/// This event is raised if a mouse button was released.
		/// </summary>
		[Obfuscation(StripAfterObfuscation = false, Exclude = true)]
		public event PointerEventHandler Mouse2DReleased
		{
			add { mouse2DReleasedHandler += value; }
			remove { mouse2DReleasedHandler -= value; }
		}
		
		/// <summary>
		/// This event is raised if the mouse capture was lost.
		/// </summary>
		[Obfuscation(StripAfterObfuscation = false, Exclude = true)]
		public event PointerEventHandler Mouse2DLostCapture
		{
			add { mouse2DLostCaptureHandler += value; }
			remove { mouse2DLostCaptureHandler -= value; }
		}
		
		/// <summary>
		/// This event is raised if the mouse wheel has been turned.
		/// </summary>
		[Obfuscation(StripAfterObfuscation = false, Exclude = true)]
		public event PointerEventHandler Mouse2DWheelTurned
		{
			add { mouse2DWheelTurnedHandler += value; }
			remove { mouse2DWheelTurnedHandler -= value; }
		}

		/// <summary>
		/// This event is raised if a mouse button has been clicked.
		/// </summary>
		[Obfuscation(StripAfterObfuscation = false, Exclude = true)]
		public event PointerEventHandler Mouse2DClicked
		{
			add { mouse2DClickedHandler += value; }
			remove { mouse2DClickedHandler -= value; }
		}
		#endregion

		#region Keyboard input events

		/// <summary>
		/// This event is raised when a key was pressed. 
		/// </summary>
		[Obfuscation(StripAfterObfuscation = false, Exclude = true)]
		public event CanvasInputEventHandler CompoundKeyPressed
		{
			add { compoundKeyPressedHandler += value; }
			remove { compoundKeyPressedHandler -= value; }
		}
		/// <summary>
		/// This event is raised when a key was typed. This indicates that a key was pressed and released.
		/// </summary>
		[Obfuscation(StripAfterObfuscation = false, Exclude = true)]
		public event CanvasInputEventHandler CompoundKeyTyped
		{
			add { compoundKeyTypedHandler += value; }
			remove { compoundKeyTypedHandler -= value; }
		}
		/// <summary>
		/// This event is raised when a key was released. 
		/// </summary>
		[Obfuscation(StripAfterObfuscation = false, Exclude = true)]
		public event CanvasInputEventHandler CompoundKeyReleased
		{
			add { compoundKeyReleasedHandler += value; }
			remove { compoundKeyReleasedHandler -= value; }
		}
		
		/// <summary>
		/// Raises the <see cref="CompoundKeyTyped" /> event.
		/// </summary>
		/// <param name="e">The event arguments to pass when the event is raised.</param>
		protected internal virtual void OnCompoundKeyTyped(CanvasKeyEventArgs e)
		{
			// Raising the event does nothing when no listener is attached.
			if (compoundKeyTypedHandler != null)
			{
				compoundKeyTypedHandler(this, e);
			}
		}

		/// <summary>
		/// Raises the <see cref="CompoundKeyPressed" /> event.
		/// </summary>
		/// <param name="e">The event arguments to pass when the event is raised.</param>
		protected internal virtual void OnCompoundKeyPressed(CanvasKeyEventArgs e)
		{
			if (compoundKeyPressedHandler != null)
			{
				compoundKeyPressedHandler(this, e);
			}
		}

		/// <summary>
		/// Raises the <see cref="CompoundKeyReleased" /> event.
		/// </summary>
		/// <param name="e">The event arguments to pass when the event is raised.</param>
		protected internal virtual void OnCompoundKeyReleased(CanvasKeyEventArgs e)
		{
			if (compoundKeyReleasedHandler != null)
			{
				compoundKeyReleasedHandler(this, e);
			}
		}

		#endregion

		#region Mouse event invocation methods

		/// <summary>
		/// Raises the <see cref="Mouse2DReleased" /> event.
		/// </summary>
		/// <param name="e">The event arguments to pass when the event is raised.</param>
		protected internal virtual void OnMouse2DReleased(MouseInputEventArgs e)
		{
			// The latest mouse event is stored before listeners run, so handlers that read it see
			// the current event.
			clickState = e;
			if (mouse2DReleasedHandler != null)
			{
				mouse2DReleasedHandler(this, e);
			}
		}

		/// <summary>
		/// Raises the <see cref="Mouse2DDragged" /> event.
		/// </summary>
		/// <param name="e">The event arguments to pass when the event is raised.</param>
		protected internal virtual void OnMouse2DDragged(MouseInputEventArgs e)
		{
			clickState = e;
			if (mouse2DDraggedHandler != null)
			{
				mouse2DDraggedHandler(this, e);
			}
		}

		/// <summary>
		/// Raises the <see cref="Mouse2DWheelTurned" /> event.
		/// </summary>
		/// <param name="e">The event arguments to pass when the event is raised.</param>
		protected internal virtual void OnMouse2DWheelTurned(MouseInputEventArgs e)
		{
			// The latest mouse event is stored before listeners and before the wheel zoom, so both
			// see this turn's event.
			clickState = e;
			if (mouse2DWheelTurnedHandler != null)
			{
				mouse2DWheelTurnedHandler(this, e);
			}
			// Automatic zooming runs after the listeners have been notified, so they see the zoom
			// and viewport as they were before this turn.
			HandleMouseWheelZoom(e);
		}

		/// <summary>
		/// Internal method that handles zooming by mouse wheel.
		/// </summary>
		/// <param name="e">Contains information about the wheel rotation.</param>
		protected virtual void HandleMouseWheelZoom(MouseInputEventArgs e)
		{
			int wheelDelta = e.WheelDelta;
			// A zero delta would give a factor of 1 and no change, so it is ignored. Wheel zoom
			// runs only while AutoMouseWheelZoom is set.
			if (wheelDelta != 0 && AutoMouseWheelZoom)
			{
				var oldZoom = Zoom;
				// The recognizer decides per event whether to zoom around the view centre or
				// around the pointer.
				var centerZoom = CenterZoomEventRecognizer.Filter(this, e);

				// The exponent is always positive, so the factor is at least 1 whenever
				// MouseWheelZoomFactor is at least 1. The sign of the wheel delta picks the
				// direction further down. For a factor of 1.25, one notch (120) gives 1.25 and a
				// delta of -240 gives 1.5625.
				double factor = wheelDelta > 0 ? 
					Math.Pow(MouseWheelZoomFactor, wheelDelta / 120.0) :
					Math.Pow(MouseWheelZoomFactor, -wheelDelta / 120.0);

				if (centerZoom)
				{
					// The centre path passes the factor to the zoom commands. The pointer path
					// instead builds an explicit viewport and executes the Zoom command with it.
					if (wheelDelta > 0)
					{
						NavigationCommands.IncreaseZoom.Execute(factor, this);
					} else
					{
						NavigationCommands.DecreaseZoom.Execute(factor, this);
					}
				}
				else
				{
					// The target zoom is coerced before comparing, so a turn at the zoom limit
					// yields the same value and changes nothing. Zooming in multiplies by the
					// factor and zooming out divides by it.
					double newZoom = (double)CoerceZoom(this, wheelDelta > 0 ? oldZoom * factor : oldZoom / factor);
					if (newZoom != oldZoom)
					{
						// The new viewport is anchored so that the world point under the pointer
						// keeps its view position. With the pointer at view (200, 100) and a new
						// zoom of 2, the origin is the pointer's world location minus (100, 50).
						// The size is the view size divided by 2.
						PointD center = WorldToView(e.Location);
						RectD viewport = new RectD(e.Location - center / newZoom, 
							new SizeD(GetViewWidth(), GetViewHeight()) * (1 / newZoom));

						// The limiter may shift or shrink the viewport, so the comparison below
						// must use its result rather than the raw rectangle.
						var newViewport = Limiter.FitViewport(this, viewport);

						// Changes of at most one view pixel in width and height are skipped, so
						// repeated turns at a limit do not run the command.
						if (IsViewportAlmostEqual(Viewport, newViewport)) return;

						NavigationCommands.Zoom.Execute(newViewport, this);
					}
				}
			}
		}

		/// <summary>
		/// Size differences are in world units. Multiplying by the current zoom converts them to
		/// view pixels. With a zoom of 2, a width difference of 0.4 is 0.8 pixels, so the viewports
		/// count as equal. Only the sizes are compared, and the positions are ignored.
		/// </summary>
		private bool IsViewportAlmostEqual(RectD viewport, RectD newViewport)
		{
			SizeD oldSize = viewport.Size;
			SizeD newSize = newViewport.Size;
			if (oldSize == newSize)
				return true;
			double scaleWidthUnchanged = Math.Abs(oldSize.Width - newSize.Width);
			if (scaleWidthUnchanged * Zoom > 1) 
				return false;
			double scaleHeightUnchanged = Math.Abs(oldSize.Height - newSize.Height);
			if (scaleHeightUnchanged * Zoom > 1) 
				return false;
			return true;
		}

		/// <summary>
		/// Raises the <see cref="Mouse2DLostCapture" /> event.
		/// </summary>
		/// <param name="e">The event arguments to pass when the event is raised.</param>
		protected internal virtual void OnMouse2DLostCapture(MouseInputEventArgs e)
		{
			clickState = e;
			if (mouse2DLostCaptureHandler != null)
			{
				mouse2DLostCaptureHandler(this, e);
			}
		}

		/// <summary>
		/// Raises the Mouse2DExited event.
		/// </summary>
		/// <param name="e">The event arguments to pass when the event is raised.</param>
		protected internal virtual void OnMouse2DExited(MouseInputEventArgs e)
		{
			clickState = e;
			if (mouse2DExitedHandler != null)
			{
				mouse2DExitedHandler(this, e);
			}
		}

		/// <summary>
		/// Raises the Mouse2DEntered event.
		/// </summary>
		/// <param name="e">The event arguments to pass when the event is raised.</param>
		protected internal virtual void OnMouse2DEntered(MouseInputEventArgs e)
		{
			clickState = e;
			if (mouse2DEnteredHandler != null)
			{
				mouse2DEnteredHandler(this, e);
			}
		}

		/// <summary>
		/// Raises the Mouse2DMoved event.
		/// </summary>
		/// <param name="e">The event arguments to pass when the event is raised.</param>
		protected internal virtual void OnMouse2DMoved(MouseInputEventArgs e)
		{
			clickState = e;
			if (mouse2DMovedHandler != null)
			{
				mouse2DMovedHandler(this, e);
			}
		}

		/// <summary>
		/// Raises the Mouse2DPressed event.
		/// </summary>
		/// <param name="e">The event arguments to pass when the event is raised.</param>
		protected internal virtual void OnMouse2DPressed(MouseInputEventArgs e)
		{
			clickState = e;
			if (mouse2DPressedHandler != null)
			{
				mouse2DPressedHandler(this, e);
			}
		}

		/// <summary>
		/// Raises the <see cref="Mouse2DClicked" /> event.
		/// </summary>
		/// <param name="e">The event arguments to pass when the event is raised.</param>
		protected internal virtual void OnMouse2DClicked(MouseInputEventArgs e)
		{
			clickState = e;
			if (mouse2DClickedHandler != null)
			{
				mouse2DClickedHandler(this, e);
			}
		}

		#endregion

		#region Touch events

		/// <summary>
		/// This event is raised when a finger touched the screen.
		/// </summary>
		[Obfuscation(StripAfterObfuscation = false, Exclude = true)]
		public event TapEventHandler Touch2DDown
		{
			add { touch2DDownHandler += value; }
			remove { touch2DDownHandler -= value; }
		}
		/// <summary>
		/// This event is raised if a finger is removed from the screen.
		/// </summary>
		[Obfuscation(StripAfterObfuscation = false, Exclude = true)]
		public event TapEventHandler Touch2DUp
		{
			add { touch2DPressed += value; }
			remove { touch2DPressed -= value; }
		}
		/// <summary>
		/// This event is raised if the finger moved over the screen.
		/// </summary>
		[Obfuscation(StripAfterObfuscation = false, Exclude = true)]
		public event TapEventHandler Touch2DMoved
		{
			add { touch2DMoved += value; }
			remove { touch2DMoved -= value; }
		}
		/// <summary>
		/// This event is raised if the finger entered the screen.
		/// </summary>
		[Obfuscation(StripAfterObfuscation = false, Exclude = true)]
		public event TapEventHandler Touch2DEntered
		{
			add { touch2DEnteredHandler += value; }
			remove { touch2DEnteredHandler -= value; }
		}
		/// <summary>
		/// This event is raised if the finger left the screen.
		/// </summary>
		[Obfuscation(StripAfterObfuscation = false, Exclude = true)]
		public event TapEventHandler Touch2DExited
		{
			add { inputRoot += value; }
			remove { inputRoot -= value; }
		}
		/// <summary>
		/// This event is raised if the capture was lost while the finger moved.
		/// </summary>
		[Obfuscation(StripAfterObfuscation = false, Exclude = true)]
		public event TapEventHandler Touch2DLostCapture
		{
			add { touch2DHovered += value; }
			remove { touch2DHovered -= value; }
		}
		/// <summary>
		/// This event is raised if a tap happened.
		/// </summary>
		[Obfuscation(StripAfterObfuscation = false, Exclude = true)]
		public event TapEventHandler Touch2DTapped
		{
			add { touch2DSwiped += value; }
			remove { touch2DSwiped -= value; }
		}
		#endregion

		#endregion
	}
}
