using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using System.Security;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using zaldaNia.Canvas.Drawing;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas.Input;
using zaldaNia.Support;
using zaldaNia.Support.Annotations;
using zaldaNia.Support.Extensions;

namespace zaldaNia.Canvas
{
	/// <summary>
	/// Represents a control which supports panning and zooming.
	/// </summary>
	public partial class CanvasControl : Control, ILookupSource
	{
		private RectD contentBounds = new RectD(0.0, 0.0, 100.0, 100.0);
		private PointD viewPoint = new PointD(0.0, 0.0);
		private readonly CanvasControl.ScrollSuspension viewState = new CanvasControl.ScrollSuspension();
		private double viewWidth = 100.0;
		private double viewHeight = 100.0;
		private double extentWidth = 100.0;
		private double extentHeight = 100.0;
		private bool needsVisualUpdate = true;
		/// <summary>
		/// The input state fields start as None events at the origin, so they are never null before
		/// the first real input.
		/// </summary>
		private MouseInputEventArgs clickState = new MouseInputEventArgs(MouseEventKind.None, PointD.Origin, MouseButtonFlags.None, ModifierKeys.None, MouseButtonFlags.None, ModifierKeys.None);
		private Touch2DEventArgs lastInputEvent = new Touch2DEventArgs(PointerEventKind.None, PointD.Origin, (TouchContact)null);

		/// <summary>
		/// Gets or sets whether the print commands can be executed if invoked via command shortcuts or gestures.
		/// </summary>
		/// <seealso cref="P:zaldaNia.Canvas.CanvasControl.NavigationCommandsEnabled" />
		[DefaultValue(true)]
		[Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		public bool PrintCommandsEnabled
		{
			get
			{
				return (bool)this.GetValue(CanvasControl.PrintCommandsEnabledProperty);
			}
			set
			{
				this.SetValue(CanvasControl.PrintCommandsEnabledProperty, value);
			}
		}

		private static void OnPrintCommandsEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			// Command states depend on this flag, so WPF is asked to query CanExecute again.
			CommandManager.InvalidateRequerySuggested();
		}

		/// <summary>
		/// Gets or sets whether some common, simple and safe navigation commands can be executed if invoked via command shortcuts or gestures.
		/// </summary>
		/// <remarks>
		/// E.g. Zoom In, Zoom Out.
		/// </remarks>
		/// <seealso cref="P:zaldaNia.Canvas.CanvasControl.PrintCommandsEnabled" />
		[Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		public bool NavigationCommandsEnabled
		{
			get
			{
				return (bool)this.GetValue(CanvasControl.NavigationCommandsEnabledProperty);
			}
			set
			{
				this.SetValue(CanvasControl.NavigationCommandsEnabledProperty, value);
			}
		}

		private static void OnNavigationCommandsEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			// Command states depend on this flag, so WPF is asked to query CanExecute again.
			CommandManager.InvalidateRequerySuggested();
		}

		/// <summary>
		/// Gets or sets whether to automatically scroll the view contents if the mouse is dragged outside of the canvas.
		/// </summary>
		/// <remarks>
		/// Default is <code>true</code>.
		/// </remarks>
		/// <seealso cref="E:zaldaNia.Canvas.CanvasControl.AutoDragChanged" />
		[DefaultValue(true)]
		[Category("Behavior")]
		[Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		[Description("Whether to automatically scroll the view contents if the mouse is dragged outside of the canvas.")]
		public bool AutoDrag
		{
			get
			{
				return (bool)this.GetValue(CanvasControl.AutoDragProperty);
			}
			set
			{
				this.SetValue(CanvasControl.AutoDragProperty, value);
			}
		}

		/// <summary>
		/// Gets or sets the time during which mouse movements are not considered a drag.
		/// </summary>
		/// <remarks>
		/// This property must be set to a value greater than or equal to <see cref="F:System.TimeSpan.Zero" />.
		/// </remarks>
		[Category("Behavior")]
		[Description("Specifies the time in milliseconds during which mouse movements are not considered a drag.")]
		[DefaultValue(typeof(TimeSpan), "00:00:00.3000000")]
		[Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		public TimeSpan DragTime
		{
			get
			{
				return (TimeSpan)this.GetValue(CanvasControl.DragTimeProperty);
			}
			set
			{
				this.SetValue(CanvasControl.DragTimeProperty, value);
			}
		}

		/// <summary>
		/// Gets or sets the time which can elapse between two mouse clicks
		/// so the second click is treated as a second click of a multi click
		/// and not as a single click.
		/// </summary>
		/// <remarks>
		/// This property must be set to a value greater than or equal to <see cref="F:System.TimeSpan.Zero" />.
		/// </remarks>
		[Category("Behavior")]
		[Description("Specifies the time during which mouse clicks are considered multi-clicks.")]
		[Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		public TimeSpan DoubleClickTime
		{
			get
			{
				return (TimeSpan)this.GetValue(CanvasControl.DoubleClickTimeProperty);
			}
			set
			{
				this.SetValue(CanvasControl.DoubleClickTimeProperty, value);
			}
		}

		/// <summary>
		/// Gets or sets the time which can elapse between two touch taps
		/// so the second tap is treated as a second tap of a multi tap
		/// and not as a single tap.
		/// </summary>
		/// <remarks>
		/// This property must be set to a value greater than or equal to <see cref="F:System.TimeSpan.Zero" />.
		/// </remarks>
		[Category("Behavior")]
		[Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		[Description("Specifies the time during which touch taps are considered multi-taps.")]
		public TimeSpan DoubleTapTime
		{
			get
			{
				return (TimeSpan)this.GetValue(CanvasControl.DoubleTapTimeProperty);
			}
			set
			{
				this.SetValue(CanvasControl.DoubleTapTimeProperty, value);
			}
		}

		/// <summary>
		/// Creates a new instance of this class.
		/// </summary>
		public CanvasControl()
		{
			// A failed license validation is swallowed here, so construction always continues past
			// this block.
			try
			{
				License license = LicenseManager.Validate(typeof(CanvasControl), (object)this);
				if (license != null)
					license.Dispose();
			}
			catch (LicenseException)
			{
			}
			// System stylus gestures and feedback are turned off so flicks, press-and-hold and tap
			// visuals do not intercept or decorate touch input that the control handles itself.
			Stylus.SetIsFlicksEnabled(this, false);
			Stylus.SetIsTouchFeedbackEnabled(this, false);
			Stylus.SetIsPressAndHoldEnabled(this, false);
			Stylus.SetIsTapFeedbackEnabled(this, false);
			this.Limiter = new ViewportLimiter();
			this.AnimateScrollCommands = true;
			this.inputModes = new CanvasControl.ChangeTracker(this);
			this.depthComparer = new CanvasObjectTree();
			this.canvasVisual = new CanvasControl.CanvasVisual();
			ScaleTransform scaleTransform = new ScaleTransform(this.Zoom, this.Zoom);
			TranslateTransform translateTransform = new TranslateTransform(this.viewPoint.X, this.viewPoint.Y);
			// The translate must be child 0 and the scale child 1: UpdateVisual casts the children
			// by these indices. Applied in this order, a world point maps to (world - ViewPoint) *
			// Zoom. With ViewPoint (10,20) and Zoom 2, world (15,25) lands at screen (10,10).
			TransformGroup transformGroup = new TransformGroup();
			transformGroup.Children.Add(translateTransform);
			transformGroup.Children.Add(scaleTransform);
			this.canvasVisual.Transform = transformGroup;
			// The visual of the root group is the only child, so everything added under Root is
			// drawn through the transform group above.
			this.canvasVisual.Child = this.depthComparer.GetVisual((ICanvasObject)this.Root);
			// Removing an object invalidates its area before it leaves the tree, so its old
			// drawing is cleared on the next update.
			this.depthComparer.CanvasObjectRemoving += new CanvasObjectAddedHandler(this.OnObjectRemoving);
			this.depthComparer.CanvasObjectInvalidated += new CanvasObjectUpdateHandler(this.OnObjectInvalidated);
			this.canvasPicker = new CanvasRenderer(this.depthComparer);
			this.renderContext = new CanvasControl.CanvasRenderContext(this);
			this.inputHost = new CanvasControl.CanvasInputContext(this);
			this.lookupProvider = new LookupChain();
			this.lookupProvider.Add(new CanvasControl.CanvasItemLookup(this));
			this.lookupService = new LookupChain();
			this.lookupService.Add(new CanvasControl.CanvasServiceLookup(this));
		}

		private static void PrintCanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			CanvasControl canvasControl = sender as CanvasControl;
			if (canvasControl != null && canvasControl.PrintCommandsEnabled)
			{
				e.CanExecute = true;
				e.Handled = true;
			}
			else
				e.Handled = false;
		}

		/// <summary>
		/// Prints the diagram.
		/// </summary>
		/// <seealso cref="P:zaldaNia.Canvas.CanvasControl.PrintCommandsEnabled" />
		[SecuritySafeCritical]
		private static void PrintExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			CanvasControl canvasControl = sender as CanvasControl;
			if (canvasControl == null)
				return;
			canvasControl.Print();
			e.Handled = true;
		}

		/// <summary>
		/// Prints the content rectangle of the displayed diagram.
		/// </summary>
		/// <seealso cref="P:zaldaNia.Canvas.CanvasControl.PrintCommandsEnabled" />
		[SecuritySafeCritical]
		private static void PrintContentExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			CanvasControl canvasControl = sender as CanvasControl;
			if (canvasControl == null)
				return;
			// The whole content rectangle is printed, with the insets left unset.
			canvasControl.Print(canvasControl.ContentRect, true, true, new InsetsD?());
			e.Handled = true;
		}

		private static void NavigationCanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			CanvasControl canvasControl = sender as CanvasControl;
			if (canvasControl != null && canvasControl.NavigationCommandsEnabled)
			{
				e.CanExecute = true;
				e.Handled = true;
			}
			else
				e.Handled = false;
		}

		private static void ZoomInExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			CanvasControl canvasControl = sender as CanvasControl;
			if (canvasControl == null)
				return;
			double mzoom;
			switch (e.Parameter)
			{
			default:
				// With no numeric parameter, each step zooms in by a factor of 1.2.
				mzoom = canvasControl.Zoom * 1.2;
				break;
			case IConvertible _:
				// A convertible parameter is read with the invariant culture and used as the
				// multiplication factor, so "2" doubles the zoom whatever the UI culture.
				mzoom = canvasControl.Zoom * ((IConvertible)e.Parameter).ToDouble(CultureInfo.InvariantCulture);
				break;
			}
			canvasControl.SetZoom(mzoom);
			e.Handled = true;
		}

		private static void ShowRegionExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			CanvasControl canvasControl = sender as CanvasControl;
			if (canvasControl == null)
				return;
			switch (e.Parameter)
			{
			case PointD _:
				canvasControl.CenterAt((PointD)e.Parameter);
				break;
			case Point _:
				canvasControl.CenterAt((PointD)(Point)e.Parameter);
				break;
			case RectD _:
				canvasControl.SetViewRect((RectD)e.Parameter);
				break;
			case Rect _:
				canvasControl.SetViewRect((RectD)(Rect)e.Parameter);
				break;
			default:
				ILookupSource lookupSource = e.Parameter as ILookupSource;
				// Any lookup source that provides bounds is shown by its bounds. This branch is
				// checked before the IConvertible case.
				if (lookupSource != null && LookupExtensions.Get<IBoundsProvider>(lookupSource) != null)
				{
					RectD bounds = LookupExtensions.GetRequired<IBoundsProvider>(lookupSource).GetBounds(canvasControl.Context);
					SizeD size1 = bounds.Size;
					SizeD size2 = canvasControl.Size;
					// When the bounds fit within the control size, a rectangle of the control's
					// size is centered on them instead of fitting the bounds exactly.
					if (size2.Width >= size1.Width && size2.Height >= size1.Height)
					{
						canvasControl.SetViewRect(RectD.FromCenter(bounds.Center, canvasControl.Size));
						break;
					}
					canvasControl.SetViewRect(bounds);
					break;
				}
				// A plain number sets the zoom absolutely, unlike the zoom-in and zoom-out
				// commands, where it is a factor.
				if (e.Parameter is IConvertible)
				{
					canvasControl.SetZoom(((IConvertible)e.Parameter).ToDouble(CultureInfo.InvariantCulture));
					break;
				}
				// For an unrecognized parameter the command stays unhandled and can route on.
				return;
			}
			e.Handled = true;
		}

		/// <summary>
		/// Ensures that the current viewport satisfies the constraints of the viewport limiter.
		/// </summary>
		public virtual void ApplyViewportConstraint()
		{
			// The current viewport in world units is the control size divided by Zoom, starting at
			// ViewPoint.
			RectD viewport = new RectD(this.ViewPoint, this.Size / this.Zoom);
			RectD newVisibleRect = this.Limiter.FitViewport(this, viewport);
			// The view is only rezoomed when the limiter actually changed the rectangle, so an
			// already valid viewport causes no update.
			if (newVisibleRect != viewport)
				this.ZoomToRectangle(newVisibleRect);
		}

		internal void CenterAt(PointD proposed)
		{
			RectD centeredViewport = RectD.FromCenter(proposed, new SizeD(this.GetViewWidth(), this.GetViewHeight()) / this.Zoom);
			RectD fittedViewport = this.Limiter.FitViewport(this, centeredViewport);
			// If the limiter adjusts the centered rectangle, its result is applied as a whole.
			// Otherwise only the center moves and the zoom stays.
			if (fittedViewport != centeredViewport)
			{
				this.ZoomToRectangle(fittedViewport);
				return;
			}
			this.Center = proposed;
		}

		internal void SetZoom(double newZoom)
		{
			// The zoom is coerced first, and a value that coerces to the current zoom returns
			// early without touching the view.
			newZoom = (double)CoerceZoom(this, newZoom);
			if (newZoom == this.Zoom)
				return;
			// The new view rectangle keeps the current center and is sized by the view dimensions
			// over the new zoom, then passed through the limiter.
			RectD newVisibleRect = RectD.FromCenter(this.Center, new SizeD(this.GetViewWidth(), this.GetViewHeight()) / newZoom);
			this.ZoomToRectangle(this.Limiter.FitViewport(this, newVisibleRect));
		}

		private void SetViewRect(RectD newVisibleRect)
		{
			// Every requested rectangle goes through the limiter before it is applied.
			this.ZoomToRectangle(this.Limiter.FitViewport(this, newVisibleRect));
		}

		private static void ZoomOutExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			CanvasControl canvasControl = sender as CanvasControl;
			if (canvasControl == null)
				return;
			double mzoom;
			switch (e.Parameter)
			{
			default:
				// With no numeric parameter, each step divides the zoom by 1.2, the inverse of the
				// zoom-in step.
				mzoom = canvasControl.Zoom / 1.2;
				break;
			case IConvertible _:
				// A convertible parameter is the divisor here, so the same value undoes a zoom-in
				// by that factor.
				mzoom = canvasControl.Zoom / ((IConvertible)e.Parameter).ToDouble(CultureInfo.InvariantCulture);
				break;
			}
			canvasControl.SetZoom(mzoom);
			e.Handled = true;
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public LookupChain InputModeContextLookupChain
		{
			get
			{
				return this.lookupProvider;
			}
		}

		private void OnObjectRemoving(object sender, ICanvasObject canvasObject, ICanvasObjectGroup group)
		{
			this.InvalidateCanvasObject(canvasObject);
		}

		private void OnObjectInvalidated(object sender, ICanvasObject canvasObject)
		{
			this.Invalidate();
		}

		[Browsable(false)]
		[Obfuscation(StripAfterObfuscation = false, Exclude = true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ICanvasContext Context
		{
			get
			{
				return this.inputHost;
			}
		}

		/// <summary>
		/// Gets or sets the center of the visible area in world coordinates.
		/// </summary>
		[Category("Appearance")]
		[Description("Specifies the center point for this CanvasControl.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Obfuscation(StripAfterObfuscation = false, Exclude = true)]
		public PointD Center
		{
			get
			{
				double zoom = this.Zoom;
				// The center is the viewport's top-left plus half the view size in world units. A
				// 200-pixel wide view at Zoom 2 with ViewPoint.X 10 gives 200 * 0.5 / 2 + 10 = 60.
				return new PointD(this.GetViewWidth() * 0.5 / zoom + this.viewPoint.X, this.GetViewHeight() * 0.5 / zoom + this.viewPoint.Y);
			}
			set
			{
				// Setting the center shifts ViewPoint by the difference and keeps the zoom
				// unchanged.
				PointD pointd = value - this.Center;
				this.SetViewPoint(this.viewPoint.X + pointd.X, this.viewPoint.Y + pointd.Y);
				this.Invalidate();
			}
		}

		private static void OnAutoDragPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			((CanvasControl)d).RaiseAutoDragChanged(e);
		}

		/// <summary>
		/// Notifies listeners that the value for the <see cref="P:zaldaNia.Canvas.CanvasControl.AutoDrag" /> property has been changed.
		/// </summary>
		[Obfuscation(StripAfterObfuscation = false, Exclude = true)]
		public event DependencyPropertyChangedEventHandler AutoDragChanged;

		protected virtual void RaiseAutoDragChanged(DependencyPropertyChangedEventArgs eventArgs)
		{
			// Listeners are notified only when at least one is attached.
			if (this.AutoDragChanged == null)
				return;
			this.AutoDragChanged(this, eventArgs);
		}

		/// <summary>
		/// Renders the control and updates the canvas content if it has been invalidated.
		/// </summary>
		/// <param name="drawingContext"></param>
		protected override void OnRender(DrawingContext drawingContext)
		{
			base.OnRender(drawingContext);
			// OnRender also flushes a pending update, so content is current even if the posted
			// callback has not run yet.
			if (!this.needsVisualUpdate)
				return;
			this.UpdateVisual(this, EventArgs.Empty);
		}

		/// <summary>
		/// Ensures that the canvas content is updated.
		/// </summary>
		/// <remarks>
		/// Calling this method will just mark the canvas as invalid and will update it not immediately
		/// but on the next render cycle.
		/// </remarks>
		public void Invalidate()
		{
			// Only the dirty flag is written under the lock. The scheduling flag is read and
			// written on the dispatcher thread.
			lock (this)
			{
				this.needsVisualUpdate = true;
			}
			if (this.invalidateScheduled)
				return;
			this.invalidateScheduled = true;
			// Several Invalidate calls before the next render cycle post a single dispatcher
			// callback. The flag stays set until UpdateVisual runs, so later calls do not queue
			// duplicates.
			this.Dispatcher.BeginInvoke(DispatcherPriority.Render, new EventHandler(this.UpdateVisual), this, new object[1]
			{
				EventArgs.Empty
			});
		}

		internal void UpdateVisual(object sender, EventArgs e)
		{
			// The scheduling flag is cleared before the update runs, so an Invalidate raised
			// during the update posts a fresh callback.
			if (this.invalidateScheduled)
				this.invalidateScheduled = false;
			if (this.needsVisualUpdate)
				this.UpdateVisual();
		}

		/// <summary>
		/// Updates the content of this <see cref="T:zaldaNia.Canvas.CanvasControl" />.
		/// </summary>
		/// <seealso cref="M:zaldaNia.Canvas.CanvasControl.Invalidate" />
		public virtual void UpdateVisual()
		{
			// The transforms are brought up to date even when the content host is hidden, so pan
			// and zoom stay in step with ViewPoint and Zoom.
			if (this.canvasVisual != null)
			{
				TransformGroup transform = (TransformGroup)this.canvasVisual.Transform;
				ScaleTransform scaleTransform = (ScaleTransform)transform.Children[1];
				TranslateTransform translateTransform = (TranslateTransform)transform.Children[0];
				if (scaleTransform.ScaleX != this.Zoom)
					scaleTransform.ScaleX = scaleTransform.ScaleY = this.Zoom;
				// The translation is the negated ViewPoint, so the view's top-left world point
				// lands at screen origin.
				if (translateTransform.X != -this.ViewPoint.X)
					translateTransform.X = -this.ViewPoint.X;
				if (translateTransform.Y != -this.ViewPoint.Y)
					translateTransform.Y = -this.ViewPoint.Y;
			}
			// While the content host is missing or not visible, needsVisualUpdate stays true, and
			// the update is retried on a later render.
			if (this.contentHost == null || this.contentHost.Visibility != Visibility.Visible)
				return;
			// The flag is cleared before the events are raised, so an Invalidate from a handler
			// schedules another pass instead of being lost.
			this.needsVisualUpdate = false;
			// The order is fixed: UpdatingVisual, then the shared render context is refreshed,
			// then PrepareRenderContext lets handlers adjust it, then visuals are rebuilt with
			// that context, then UpdatedVisual.
			this.OnUpdatingVisual();
			this.renderContext.UpdateFromCanvas();
			DrawingContextEventArgs args = new DrawingContextEventArgs(PrepareRenderContextEvent, this, this.renderContext);
			this.OnPrepareRenderContext(args);
			this.canvasPicker.UpdateVisuals(args.Context);
			this.OnUpdatedVisual();
		}

		protected virtual void OnPrepareRenderContext(DrawingContextEventArgs args)
		{
			this.RaiseEvent(args);
		}

		public virtual IPaintContext CreateVisual()
		{
			// A fresh context is used instead of the shared renderContext, with an infinite clip
			// so nothing is culled by the current viewport.
			CanvasControl.CanvasRenderContext context = new CanvasControl.CanvasRenderContext(this);
			context.UpdateFromCanvas();
			context.Clip = RectD.Infinite;
			return context;
		}

		protected virtual void OnUpdatedVisual()
		{
			this.RaiseEvent(new RoutedEventArgs(UpdatedVisualEvent, this));
		}

		[Obfuscation(StripAfterObfuscation = false, Exclude = true)]
		public event RoutedEventHandler UpdatedVisual
		{
			add
			{
				this.AddHandler(UpdatedVisualEvent, value);
			}
			remove
			{
				this.RemoveHandler(UpdatedVisualEvent, value);
			}
		}

		protected virtual void OnUpdatingVisual()
		{
			this.RaiseEvent(new RoutedEventArgs(UpdatingVisualEvent, this));
		}

		[Obfuscation(StripAfterObfuscation = false, Exclude = true)]
		public event RoutedEventHandler UpdatingVisual
		{
			add
			{
				this.AddHandler(UpdatingVisualEvent, value);
			}
			remove
			{
				this.RemoveHandler(UpdatingVisualEvent, value);
			}
		}

		/// <summary>
		/// Raised when the render context has been prepared for the visual tree update.
		/// </summary>
		/// <remarks>
		/// <see cref="E:zaldaNia.Canvas.CanvasControl.PrepareRenderContext" /> is raised after <see cref="E:zaldaNia.Canvas.CanvasControl.UpdatingVisual" />
		/// and before <see cref="E:zaldaNia.Canvas.CanvasControl.UpdatedVisual" />.
		/// </remarks>
		[Obfuscation(StripAfterObfuscation = false, Exclude = true)]
		public event CanvasEventHandler PrepareRenderContext
		{
			add
			{
				this.AddHandler(PrepareRenderContextEvent, value);
			}
			remove
			{
				this.RemoveHandler(PrepareRenderContextEvent, value);
			}
		}

		/// <summary>
		/// Returns an enumeration of all <see cref="T:zaldaNia.Canvas.ICanvasObject" />s registered with this control.
		/// </summary>
		[NotNull]
		public IEnumerator<ICanvasObject> EnumerateItems()
		{
			return this.depthComparer.EnumeratePreOrder(this.Root);
		}

		/// <summary>
		/// Returns an enumeration of all <see cref="T:zaldaNia.Canvas.ICanvasObject" />s registered with the specified group.
		/// </summary>
		[NotNull]
		public IEnumerator<ICanvasObject> EnumerateItems([NotNull] ICanvasObjectGroup group)
		{
			return this.depthComparer.EnumeratePreOrder(group);
		}

		/// <summary>
		/// Returns an enumeration of all <see cref="T:zaldaNia.Canvas.ICanvasObject" />s in the specified group at the specified
		/// location in model coordinates.
		/// </summary>
		/// <param name="location"></param>
		/// <param name="root"></param>
		/// <returns></returns>
		[NotNull]
		public IEnumerator<ICanvasObject> EnumerateHits(PointD location, [NotNull] ICanvasObjectGroup root)
		{
			return this.EnumerateHits(location, root, (Predicate<ICanvasObject>)null, this.inputHost);
		}

		/// <summary>
		/// Returns an enumeration of all <see cref="T:zaldaNia.Canvas.ICanvasObject" />s in the specified group at the specified
		/// location in model coordinates.
		/// </summary>
		[NotNull]
		public IEnumerator<ICanvasObject> EnumerateHits(PointD location, [NotNull] ICanvasObjectGroup root, [CanBeNull] Predicate<ICanvasObject> filter)
		{
			return this.EnumerateHits(location, root, filter, this.inputHost);
		}

		/// <summary>
		/// Returns an enumeration of all <see cref="T:zaldaNia.Canvas.ICanvasObject" />s in the specified canvas context and
		/// group at the specified location in model coordinates.
		/// </summary>
		[NotNull]
		public IEnumerator<ICanvasObject> EnumerateHits(PointD location, [NotNull] ICanvasObjectGroup root, [CanBeNull] Predicate<ICanvasObject> filter, [NotNull] ICanvasContext context)
		{
			return this.canvasPicker.GetItemsAt(location, context, root, filter);
		}

		/// <summary>
		/// Returns an enumeration of all <see cref="T:zaldaNia.Canvas.ICanvasObject" />s at the specified
		/// location in model coordinates.
		/// </summary>
		/// <param name="location"></param>
		/// <returns></returns>
		[NotNull]
		public IEnumerator<ICanvasObject> EnumerateHits(PointD location)
		{
			return this.EnumerateHits(location, this.Root, (Predicate<ICanvasObject>)null, this.inputHost);
		}

		/// <summary>
		/// Gets the root of all <see cref="T:zaldaNia.Canvas.ICanvasObject" />s.
		/// </summary>
		/// <value>Root of all objects.</value>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		[NotNull]
		public ICanvasObjectGroup Root
		{
			get
			{
				return this.depthComparer.Root;
			}
		}

		/// <summary>
		/// Shortcut for adding a <see cref="T:zaldaNia.Canvas.ICanvasObject" /> to the root.
		/// </summary>
		/// <returns></returns>
		[NotNull]
		public ICanvasObject Add([CanBeNull] object userObject, [NotNull] ICanvasObjectDescriptor descriptor)
		{
			ICanvasObject canvasObject = this.depthComparer.AddItemToRoot(userObject, descriptor);
			// A new item is invalidated right away, so it appears on the next render.
			this.InvalidateCanvasObject(canvasObject);
			return canvasObject;
		}

		/// <summary>
		/// Shortcut for adding a <see cref="T:zaldaNia.Canvas.Drawing.IPaintable" /> to the root.
		/// </summary>
		/// <param name="paintable">the user object for the new created ICanvasObject.</param>
		/// <returns></returns>
		[NotNull]
		public ICanvasObject Add([NotNull] IPaintable paintable)
		{
			if (paintable == null)
				throw new ArgumentNullException("paintable");
			return this.Add((object)paintable, CanvasStyleDescriptor.Paintable);
		}

		/// <summary>
		/// Adds a new <see cref="T:zaldaNia.Canvas.ICanvasObject" /> to the root using the specified
		/// <see cref="T:zaldaNia.Canvas.Drawing.IVisualCreator" /> instance as its user object.
		/// </summary>
		/// <param name="visualCreator">the user object for the new ICanvasObject</param>
		/// <returns></returns>
		public ICanvasObject CreateCanvasObject(IVisualCreator visualCreator)
		{
			if (visualCreator == null)
				throw new ArgumentNullException("visualCreator");
			return this.Add((object)visualCreator, CanvasStyleDescriptor.Instance);
		}

		/// <summary>
		/// Creates a new group in the root.
		/// </summary>
		[NotNull]
		public ICanvasObjectGroup CreateGroup()
		{
			return this.depthComparer.AddGroup((object)null, this.Root, (IGroupAction)null, (Transform)null);
		}

		/// <summary>
		/// Creates the group that an input mode adds its canvas objects to: a new group in the root.
		/// </summary>
		[NotNull]
		public virtual ICanvasObjectGroup CreateInputModeGroup()
		{
			return CreateGroup();
		}

		/// <summary>
		/// Creates a new group in the root.
		/// </summary>
		/// <param name="action">callback that is passed to the new group.</param>
		[NotNull]
		public ICanvasObjectGroup CreateGroup([NotNull] IGroupAction action)
		{
			return this.depthComparer.AddGroup((object)null, this.Root, action, (Transform)null);
		}

		/// <summary>
		/// Creates a new group which belongs to the specified group.
		/// </summary>
		/// <param name="group">the parent group of the new created group</param>
		[NotNull]
		public ICanvasObjectGroup CreateGroupIn([NotNull] ICanvasObjectGroup group)
		{
			// A null group or the root itself creates the new group directly under Root.
			return group == null || group == this.Root ? this.depthComparer.AddGroup((object)null, this.Root, (IGroupAction)null, (Transform)null) : this.CreateGroupIn(group, (IGroupAction)null);
		}

		/// <summary>
		/// Creates a new group which belongs to the specified group.
		/// </summary>
		/// <param name="group">the parent group of the new created group.</param>
		/// <param name="action">callback that is passed to the new group.</param>
		[NotNull]
		public ICanvasObjectGroup CreateGroupIn([NotNull] ICanvasObjectGroup group, [NotNull] IGroupAction action)
		{
			return this.depthComparer.AddGroup((object)null, group, action, (Transform)null);
		}

		/// <summary>
		/// Adds a <see cref="T:zaldaNia.Canvas.Drawing.IPaintable" /> to the specified group.
		/// </summary>
		/// <param name="paintable"></param>
		/// <param name="group"></param>
		[NotNull]
		public ICanvasObject Add([NotNull] IPaintable paintable, [NotNull] ICanvasObjectGroup group)
		{
			if (paintable == null)
				throw new ArgumentNullException("paintable");
			return this.Add((object)paintable, CanvasStyleDescriptor.Paintable, group);
		}

		/// <summary>
		/// Adds a new <see cref="T:zaldaNia.Canvas.ICanvasObject" /> to the specified group.
		/// </summary>
		/// <param name="visualCreator">userObject</param>
		/// <param name="group">group</param>
		public ICanvasObject CreateCanvasObject(IVisualCreator visualCreator, ICanvasObjectGroup group)
		{
			if (visualCreator == null)
				throw new ArgumentNullException("visualCreator");
			return this.Add((object)visualCreator, CanvasStyleDescriptor.Instance, group);
		}

		/// <summary>
		/// Adds a new <see cref="T:zaldaNia.Canvas.ICanvasObject" /> to the specified group.
		/// </summary>
		/// <param name="userObject">the user object for the new ICanvasObject</param>
		/// <param name="descriptor">the descriptor that describes the ICanvasObject to be created.</param>
		/// <param name="group">the group in which the new created object is registered</param>
		/// <returns></returns>
		[NotNull]
		public ICanvasObject Add([CanBeNull] object userObject, [NotNull] ICanvasObjectDescriptor descriptor, [NotNull] ICanvasObjectGroup group)
		{
			ICanvasObject canvasObject = this.depthComparer.AddItem(userObject, descriptor, group);
			// A new item is invalidated right away, so it appears on the next render.
			this.InvalidateCanvasObject(canvasObject);
			return canvasObject;
		}

		private static bool IsValidDragTime(object value)
		{
			// Zero is accepted and negative spans are rejected. Any value that is not a TimeSpan
			// fails validation.
			if (value is TimeSpan)
				return ((TimeSpan)value).TotalMilliseconds >= 0.0;
			return false;
		}

		private static void OnDragTimeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			((CanvasControl)d).OnDragSizeChanged(e);
		}

		private static bool IsValidDoubleClickTime(object value)
		{
			// Zero is accepted and negative spans are rejected. Any value that is not a TimeSpan
			// fails validation.
			if (value is TimeSpan)
				return ((TimeSpan)value).TotalMilliseconds >= 0.0;
			return false;
		}

		private static bool IsValidDoubleTapTime(object value)
		{
			// Zero is accepted and negative spans are rejected. Any value that is not a TimeSpan
			// fails validation.
			if (value is TimeSpan)
				return ((TimeSpan)value).TotalMilliseconds >= 0.0;
			return false;
		}

		private static bool GetWidth(object value)
		{
			if (value is TimeSpan)
				return ((TimeSpan)value).TotalMilliseconds >= 0.0;
			return false;
		}
	}
}
