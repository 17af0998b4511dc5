using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Printing;
using System.Reflection;
using System.Security;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Threading;
using System.Windows.Xps;
using zaldaNia.Canvas.Drawing;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas.Input;
using zaldaNia.Canvas.IO;
using zaldaNia.Support;
using zaldaNia.Support.Annotations;
using Window=System.Windows.Window;

namespace zaldaNia.Canvas
{
    public partial class CanvasControl : Control, ILookupSource
    {
        /// <summary>
        /// Gets or sets the approximate time in milliseconds during which touch movements are not considered a long touch.
        /// </summary>
        /// <remarks>
        /// <para>
        /// Use this property to specify the minimum time a user has to press(and hold) their finger on the surface
        /// to create a long touch instead of a normal touch. 
        /// </para>
        /// </remarks>
        /// <seealso cref="StylusSystemGestureEventArgs" />
        [Category( "Behavior" )]
        [DefaultValue( typeof( TimeSpan ), "00:00:01.0000000" )]
        [Description( "Specifies the time in milliseconds during which touch movements are not considered a long touch." )]
        [Obfuscation( StripAfterObfuscation = false, Exclude = true )]
        public TimeSpan LongPressTime
        {
            get { return ( TimeSpan ) GetValue( LongPressTimeProperty ); }
            set { SetValue( LongPressTimeProperty, value ); }
        }

        private static void HandleLongPressTimeChanged( DependencyObject obj, DependencyPropertyChangedEventArgs args )
        {
            ( ( CanvasControl ) obj ).OnLongPressTimeChanged( args );
        }

        /// <summary>
        /// Gets or sets the size of the area in which mouse movements are not considered a drag.
        /// </summary>
        [Category( "Behavior" )]
        [DefaultValue( typeof( SizeD ), "5,5" )]
        [Description( "Specifies the size of the area in which mouse movements are not considered a drag." )]
        [Obfuscation( StripAfterObfuscation = false, Exclude = true )]
        public SizeD DragSize
        {
            get { return ( SizeD ) GetValue( DragSizeProperty ); }
            set { SetValue( DragSizeProperty, value ); }
        }

        /// <summary>
        /// Gets or sets the size of the area in which mouse double clicks are considered double clicks rather than multiple single clicks.
        /// </summary>
        [Category( "Behavior" )]
        [DefaultValue( typeof( SizeD ), "10,10" )]
        [Description( "Specifies the size of the area in which mouse double clicks are considered double clicks rather than multiple single clicks." )]
        [Obfuscation( StripAfterObfuscation = false, Exclude = true )]
        public SizeD DoubleClickSize
        {
            get { return ( SizeD ) GetValue( DoubleClickSizeProperty ); }
            set { SetValue( DoubleClickSizeProperty, value ); }
        }

        /// <summary>
        /// Gets or sets the size of the area in which touch double taps are considered double taps rather than multiple single taps.
        /// </summary>
        /// <remarks>
        /// <para>
        /// Use this property to specify the maximum distance between two single touches that will be interpreted
        /// as double touches. Two touches that happen within the given area will create a double touch.
        /// </para>
        /// </remarks>
        /// <seealso cref="StylusSystemGestureEventArgs" />
        [Category( "Behavior" )]
        [DefaultValue( typeof( SizeD ), "20,20" )]
        [Description( "Specifies the size of the area in which touch double taps are considered double taps rather than multiple single taps." )]
        [Obfuscation( StripAfterObfuscation = false, Exclude = true )]
        public SizeD DoubleTapSize
        {
            get { return ( SizeD ) GetValue( DoubleTapSizeProperty ); }
            set { SetValue( DoubleTapSizeProperty, value ); }
        }

        /// <summary>
        /// Property changed handler for <see cref="LongPressTimeProperty"/>.
        /// </summary>
        /// <param name="args">The event argument container</param>
        protected virtual void OnLongPressTimeChanged( DependencyPropertyChangedEventArgs args )
        {
        }

        /// <summary>
        /// Property changed handler for <see cref="DragSizeProperty"/>.
        /// </summary>
        /// <param name="args">The event argument container</param>
        protected virtual void OnDragSizeChanged( DependencyPropertyChangedEventArgs args )
        {
        }

        /// <summary>
        /// Property changed handler for <see cref="DoubleClickSizeProperty"/>.
        /// </summary>
        /// <param name="args">The event argument container</param>
        protected virtual void OnDoubleClickSizeChanged( DependencyPropertyChangedEventArgs args )
        {
        }

        private static bool IsPositiveDouble( object value )
        {
            // Only a boxed double above zero passes; ints, NaN, zero and negative values are all
            // rejected.
            return value is double && ( double ) value > 0d;
        }

        /// <summary>
        /// Gets or sets the factor by which the zoom level changes when the mouse wheel is turned
        /// </summary>
        [Description( "Specifies the factor by which the zoom level changes when the mouse wheel is turned" )]
        [DefaultValue( 1.2 )]
        [Category( "Behavior" )]
        [Obfuscation( StripAfterObfuscation = false, Exclude = true )]
        public double MouseWheelZoomFactor
        {
            get { return ( double ) GetValue( MouseWheelZoomFactorProperty ); }
            set { SetValue( MouseWheelZoomFactorProperty, value ); }
        }

        /// <summary>
        /// Property changed handler for <see cref="MouseWheelZoomFactorProperty"/>.
        /// </summary>
        /// <param name="args">The event argument container</param>
        protected virtual void OnMouseWheelZoomFactorChanged( DependencyPropertyChangedEventArgs args )
        {
            var temp = mouseWheelZoomFactorHandler;
            // Copies the delegate first so a subscriber removed on another thread between the
            // check and the call cannot cause a null invocation.
            if( temp != null )
            {
                temp( this, args );
            }
        }

        /// <summary>
        /// Event is fired when the factor changes.
        /// </summary>
        [Obfuscation( StripAfterObfuscation = false, Exclude = true )]
        public event DependencyPropertyChangedEventHandler MouseWheelZoomFactorChanged
        {
            add { mouseWheelZoomFactorHandler += value; }
            remove { mouseWheelZoomFactorHandler -= value; }
        }

        private static void HandleAutoDragInsetsChanged( DependencyObject obj, DependencyPropertyChangedEventArgs args )
        {
            ( ( CanvasControl ) obj ).OnAutoDragInsetsChanged( args );
        }

        /// <summary>
        /// Gets or sets the insets inside the control's bounds inside which auto dragging will start.
        /// </summary>
        [Description( "Specifies the insets inside the control's bounds inside which auto dragging will start." )]
        [Category( "Behavior" )]
        [DefaultValue( typeof( InsetsD ), "10" )]
        [Obfuscation( StripAfterObfuscation = false, Exclude = true )]
        public InsetsD AutoDragInsets
        {
            get { return ( InsetsD ) GetValue( AutoDragInsetsProperty ); }
            set { SetValue( AutoDragInsetsProperty, value ); }
        }

        /// <summary>
        /// Fires when <see cref="AutoDragInsets"/> has changed.
        /// </summary>
        [Obfuscation( StripAfterObfuscation = false, Exclude = true )]
        public event DependencyPropertyChangedEventHandler AutoDragInsetsChanged
        {
            add { autoDragInsetsHandler += value; }
            remove { autoDragInsetsHandler -= value; }
        }

        /// <summary>
        /// Automatically called when <see cref="AutoDragInsets"/> has changed.
        /// </summary>
        protected virtual void OnAutoDragInsetsChanged( DependencyPropertyChangedEventArgs args )
        {
            if( autoDragInsetsHandler != null )
            {
                autoDragInsetsHandler( this, args );
            }
        }

        internal PointD GetViewOffset()
        {
            // Returns a copy, so callers cannot move the view by changing the result.
            return new PointD( viewPoint.X, viewPoint.Y );
        }

        /// <summary>
        /// Notifies the content host that it needs to be updated.
        /// </summary>
        protected internal virtual void UpdateContentHost()
        {
            if( contentHost != null )
            {
                contentHost.NotifyPointerMoved();
            }
        }

        /// <summary>
        /// Converts a view coordinate to a world coordinate.
        /// </summary>
        public PointD ViewToWorld( PointD viewPoint )
        {
            // The inverse of WorldToView: view offsets are scaled down by the zoom and added to
            // the world origin of the view. Example: zoom 2, origin (100, 50), view point (40, 20)
            // gives world point (120, 60).
            double zoom = Zoom;
            return new PointD( viewPoint.X / zoom + this.viewPoint.X, viewPoint.Y / zoom + this.viewPoint.Y );
        }

        /// <summary>
        /// Converts a world coordinate to a view coordinate.
        /// </summary>
        public PointD WorldToView( PointD worldPoint )
        {
            // World point minus the view origin, times the zoom; it round-trips exactly with
            // ViewToWorld for the same zoom and origin.
            double zoom = Zoom;
            return new PointD( ( worldPoint.X - viewPoint.X ) * zoom, ( worldPoint.Y - viewPoint.Y ) * zoom );
        }

        /// <summary>
        /// Visualizes this instance in a consecutive device independent fashion using the currently set 
        /// <see cref="Control.Background"/>.
        /// </summary>
        /// <returns>
        /// the rendered representation as a visual at scale 1.
        /// </returns>
        public virtual Visual CreateRenderVisual( IPaintContext renderContext )
        {
            // Listeners of PrepareRenderContext may replace the context in args, so the tree is
            // built from args.Context and not from the renderContext passed in.
            DrawingContextEventArgs args = new DrawingContextEventArgs( PrepareRenderContextEvent, this, renderContext );
            OnPrepareRenderContext( args );
            return canvasPicker.CreateVisualTree( args.Context );
        }

        /// <summary>
        /// Saves the <see cref="Root"/> into an xps file.
        /// </summary>
        /// <param name="xpsFile">the destination</param>
        [SecurityCritical]
        public virtual void SaveAsXps( string xpsFile )
        {
            SaveAsXps( xpsFile, ContentRect );
        }

        /// <summary>
        /// Saves the contents of the canvas into an xps file.
        /// </summary>
        /// <param name="xpsFile">the destination</param>
        /// <param name="worldRect">The world coordinates rectangle that defines which part of
        /// the content to save.</param>
        [SecurityCritical]
        public virtual void SaveAsXps( string xpsFile, RectD worldRect )
        {
            // The stream is closed whether or not the export succeeds.
            FileStream stream = new FileStream( xpsFile, FileMode.Create, FileAccess.Write );
            try
            {
                SaveAsXps( stream, worldRect );
            }
            finally
            {
                stream.Close();
            }
        }

        /// <summary>
        /// Saves the contents of the canvas as xps.
        /// </summary>
        /// <param name="stream">the destination</param>
        [SecurityCritical]
        public virtual void SaveAsXps( Stream stream )
        {
            SaveAsXps( stream, ContentRect );
        }

        /// <summary>
        /// Saves the contents of the canvas as xps.
        /// </summary>
        /// <param name="stream">the destination</param>
        /// <param name="worldRect">The world coordinates rectangle that defines which part of
        /// the content to save.</param>
        [SecurityCritical]
        public virtual void SaveAsXps( Stream stream, RectD worldRect )
        {
            XpsExporter mgr = new XpsExporter( new PageRenderer( worldRect ) );
            mgr.Export( this, stream );
        }

        /// <summary>
        /// Saves the <see cref="Root"/> contents into a pixel image file that has the given format.
        /// </summary>
        /// <param name="file">the destination</param>
        /// <param name="format">the image format</param>
        [SecurityCritical]
        public virtual void SaveAsImage( string file, string format )
        {
            // Same as for XPS: the stream is closed even when SaveAsImage throws.
            FileStream stream = new FileStream( file, FileMode.Create, FileAccess.Write );
            try
            {
                SaveAsImage( stream, format, ContentRect );
            }
            finally
            {
                stream.Close();
            }
        }

        /// <summary>
        /// Saves the <see cref="Root"/> contents into a pixel image that has the given format.
        /// This only saves the given portion of the network
        /// </summary>
        /// <param name="stream">the destination</param>
        /// <param name="format">the image format</param>
        /// <param name="worldRect">The world coordinates rectangle that defines which part of
        /// the content to save.</param>
        [SecurityCritical]
        public virtual void SaveAsImage( Stream stream, string format, RectD worldRect )
        {
            PixelImageExporter manager = new PixelImageExporter( new PageRenderer( worldRect ) );
            manager.OutputFormat = format;
            // With no background or a transparent one, only PNG and GIF keep transparency; every
            // other format gets white, so the image does not come out with an undefined or black
            // backdrop.
            if( Background == null || Background == Brushes.Transparent )
            {
                switch( manager.OutputFormat )
                {
                    case "image/png":
                    case "image/gif":
                        break;
                    default:
                        manager.Background = Brushes.White;
                        break;
                }
            }
            else
            {
                // A background that is set is always used as it is, whatever the output format.
                manager.Background = Background;
            }
            manager.Export( this, stream );
        }

        /// <summary>
        /// Tests the canvas objects at the specified location using the given predicate.
        /// </summary>
        /// <param name="location">the location</param>
        /// <param name="predicate">the predicate that is invoked for the hit canvas objects</param>
        public void InvokeAtLocation( PointD location, CanvasObjectPredicate predicate )
        {
            canvasPicker.HitTestItems( location, inputHost, predicate );
        }

        /// <summary>
        /// Gets the first canvas object from the <see cref="Root"/> at and is hit at the specified location.
        /// </summary>
        /// <param name="location">the location</param>
        /// <returns>the canvas object or <code>null</code></returns>
        public ICanvasObject GetCanvasObject( PointD location )
        {
            // Only the first item the enumerator yields is returned; the hit order comes from
            // canvasPicker.
            IEnumerator<ICanvasObject> ste = canvasPicker.GetItemsAt( location, inputHost, Root, null );
            if( ste.MoveNext() )
            {
                return ste.Current;
            }
            return null;
        }

        /// <summary>
        /// Gets all canvas objects from the <see cref="Root"/> that are hit at the specified location.
        /// </summary>
        /// <param name="location">the location</param>
        /// <returns>the list of canvas objects</returns>
        public IList<ICanvasObject> GetCanvasObjects( PointD location )
        {
            IEnumerator<ICanvasObject> ste = canvasPicker.GetItemsAt( location, inputHost, Root, null );
            List<ICanvasObject> list = new List<ICanvasObject>();
            while( ste.MoveNext() )
            {
                list.Add( ste.Current );
            }
            return list;
        }

        /// <summary>
        /// This method provides an ordering of canvas objects by their reference world coordinate z-order.
        /// </summary>
        /// <param name="canvasObject1"></param>
        /// <param name="canvasObject2"></param>
        /// <returns></returns>
        public int Compare( ICanvasObject canvasObject1, ICanvasObject canvasObject2 )
        {
            // Delegates to depthComparer: negative, zero or positive by z-order, for sorting
            // canvas objects.
            return depthComparer.CompareOrder( canvasObject1, canvasObject2 );
        }

        /// <summary>
        /// Fits the network to the given margins and updates the zoom value appropriately.
        /// </summary>
        public virtual void FitContent4()
        {
            FitContent3( InsetsD.Empty );
        }

        /// <summary>
        /// Fits the network to the given margins and updates the zoom value appropriately.
        /// </summary>
        /// <param name="margins">the margins</param>
        public virtual void FitContent3( InsetsD margins )
        {
            FitContent2( margins, Root );
        }

        /// <summary>
        /// Fits the given <see cref="ICanvasObject"/>'s bounding box plus a given insets to the given margins and updates the zoom accordingly.
        /// </summary>
        public virtual void FitContent2( InsetsD margins, [NotNull] ICanvasObjectGroup canvasObjectGroup )
        {
            // Only finite bounds change ContentRect, so a group with no measurable items leaves
            // the current content rect as it is.
            RectD bounds = GetGroupBounds( canvasObjectGroup );
            if( bounds.IsFinite )
            {
                ContentRect = bounds + margins;
            }
        }

        internal RectD GetGroupBounds( ICanvasObjectGroup owner )
        {
            RectD result = RectD.Empty;
            IEnumerator<ICanvasObject> enumerator = EnumerateItems( owner );
            while( enumerator.MoveNext() )
            {
                // Items with infinite or undefined bounds are skipped, so one unbounded item
                // cannot make the union infinite; with no finite items the result stays
                // RectD.Empty.
                RectD bounds = GetBounds( enumerator.Current );
                if( bounds.IsFinite )
                {
                    result = result + bounds;
                }
            }
            return result;
        }

        /// <summary>
        /// Zooms and centers the view so that the content fits into it, without zooming in beyond a zoom of 1.
        /// </summary>
        public virtual void ZoomToFitContent()
        {
            ContentBoundsState boundsState = new ContentBoundsState();
            boundsState.canvas = this;
            boundsState.bounds = ContentRect;
            // Visible scroll bars take up room, so the fit is computed against a smaller Size.
            // Scroll bars not forced visible by policy are collapsed first, and the handler is
            // queued at Render priority so it can redo the fit once the layout settles at the new
            // size.
            if( ComputedHorizontalScrollBarVisibility != Visibility.Collapsed || ComputedVerticalScrollBarVisibility != Visibility.Collapsed )
            {
                FitContentHandler handler = new FitContentHandler();
                handler.state = boundsState;
                handler.lastSize = Size;
                if( HorizontalScrollBarPolicy != ScrollBarVisibility.Visible )
                {
                    ComputedHorizontalScrollBarVisibility = Visibility.Collapsed;
                }
                if( VerticalScrollBarPolicy != ScrollBarVisibility.Visible )
                {
                    ComputedVerticalScrollBarVisibility = Visibility.Collapsed;
                }
                // BeginInvoke returns at once, so the fit below runs first against the current
                // Size; the handler keeps the bounds and the old size to compare with after
                // layout.
                Dispatcher.BeginInvoke( DispatcherPriority.Render, new EventHandler( handler.OnSizeChanged ), this, EventArgs.Empty );
            }
            // Floors each side at 0.1 world units, so an empty or degenerate content rect (zero
            // width or height) still gives a finite fit zoom and a defined center instead of
            // dividing by zero in GetFitZoom.
            double width = Math.Max( boundsState.bounds.Width, 0.1 );
            double height = Math.Max( boundsState.bounds.Height, 0.1 );
            // The fit zoom is capped at 1, so small content is centered at natural size rather
            // than enlarged; MinimumZoom and MaximumZoom are applied afterwards by
            // SetZoomAndCenter.
            double zoom = Math.Min( 1d, GetFitZoom( new SizeD( width, height ), Size, FitContentViewMargins ) );
            double centerX = boundsState.bounds.X + width * 0.5;
            double centerY = boundsState.bounds.Y + height * 0.5;
            SetZoomAndCenter( new PointD( centerX, centerY ), zoom );
        }

        /// <summary>
        /// Gets the zoom value used to fit the given world rectangle so it is exactly contained
        /// in the width and height of the given view rectangle.
        /// </summary>
        /// <param name="size">the world rectangle</param>
        /// <param name="bounds">the view rectangle</param>
        /// <param name="insets">the insets to keep free in the view rectangle</param>
        /// <returns>the zoom value that ensures both widths and heights are equal or smaller respectively</returns>
        internal double GetFitZoom( SizeD size, SizeD bounds, InsetsD insets )
        {
            // Any zero or negative extent returns 1 instead of dividing. Example: a 400x300 view
            // with insets of 20 on each side leaves 360x260; content of 720x130 gives min(360/720,
            // 260/130) = 0.5.
            if( bounds.Height > 0 && bounds.Width > 0 && size.Height > 0 && size.Width > 0 )
            {
                InsetsD zt = insets;
                // The usable view extent is floored at 1 so insets wider than the view never give
                // a zero or negative zoom.
                bounds.Width = Math.Max( 1d, bounds.Width - zt.HorizontalInsets );
                bounds.Height = Math.Max( 1d, bounds.Height - zt.VerticalInsets );
                return Math.Min( bounds.Width / size.Width, bounds.Height / size.Height );
            }
            return 1;
        }

        /// <summary>
        /// Sets zoom and center to the given zoom and on the given point.
        /// </summary>
        public virtual void SetZoomAndCenter( PointD center, double zoom )
        {
            Zoom = Math.Max( MinimumZoom, Math.Min( MaximumZoom, zoom ) );
            Center = center;
        }

        /// <summary>
        /// Makes the given world rectangle visible by scrolling the canvas control content.
        /// </summary>
        /// <param name="bounds">The world rectangle to scroll into view.</param>
        public virtual void EnsureVisible( RectD bounds )
        {
            // Returns early when both corners of the rect are already inside the viewport, so
            // visible targets never cause a scroll.
            RectD v = Viewport;
            if( v.Contains( bounds.TopLeft ) && v.Contains( bounds.BottomRight ) )
            {
                return;
            }
            double x = 0;
            double y = 0;
            // The min-side checks come after the max-side checks and overwrite them, so when the
            // rect is larger than the viewport its top-left edge wins. Example: viewport X 0..100
            // and rect X -10..150 give x = -10.
            if( v.MaxX < bounds.MaxX )
            {
                x = bounds.MaxX - v.MaxX;
            }
            if( v.MinX > bounds.MinX )
            {
                x = bounds.MinX - v.MinX;
            }
            if( v.MaxY < bounds.MaxY )
            {
                y = bounds.MaxY - v.MaxY;
            }
            if( v.MinY > bounds.MinY )
            {
                y = bounds.MinY - v.MinY;
            }
            // Only the viewport origin moves, so the zoom is unchanged; the shifted rect is the
            // new visible area.
            v.X += x;
            v.Y += y;
            if( AnimateScrollCommands )
            {
                AnimateToViewPoint( v.TopLeft, Zoom );
            }
            else
            {
                NavigationCommands.Zoom.Execute( v, this );
            }
        }

        /// <summary>
        /// Makes the given world rectangle visible by zooming canvas control content.
        /// </summary>
        /// <param name="bounds">The world rectangle to make visible.</param>
        public virtual void ZoomToRectangle( RectD bounds )
        {
            // make division safe
            if( bounds.Width <= 0 )
            {
                bounds.Width = 1;
            }
            if( bounds.Height <= 0 )
            {
                bounds.Height = 1;
            }
            // The smaller ratio is taken so the whole rect fits in both directions. This setter is
            // not clamped to MinimumZoom and MaximumZoom, unlike SetZoomAndCenter.
            double newZoom = Math.Min( GetViewWidth() / bounds.Width, GetViewHeight() / bounds.Height );
            Zoom = newZoom;
            // Center is set after Zoom because how big the visible area is around the center
            // depends on the zoom.
            Center = bounds.Center;
        }

        internal void InstallInputMode( IInputMode mode )
        {
            mode.Install( InputModeContext );
        }

        internal void UninstallInputMode( IInputMode mode )
        {
            // An input mode that refuses to stop is cancelled, so it is always shut down before
            // Uninstall runs.
            if( !mode.Stop() )
            {
                mode.Cancel();
            }
            mode.Uninstall( InputModeContext );
        }

        /// <summary>
        /// Gets or sets the input mode context that is used to manage a chain of input modes.
        /// </summary>
        /// <remarks>
        /// Use this property to set the behavior of the control in certain interaction aspects.
        /// <para>
        /// If no explicit input mode context has been set with this property, a new instance of
        /// <see cref="InputModeContext2"/> or a subclass of it will be created automatically.
        /// </para>
        /// </remarks>
        [Obfuscation( StripAfterObfuscation = false, Exclude = true )]
        public IInputModeContext InputModeContext
        {
            get
            {
                // Created lazily on first access, and the change event fires with a null old
                // value, so subscribers see the default context come in.
                if( inputModeContextValue == null )
                {
                    OnInputModeContextChanged( null, inputModeContextValue = CreateDefaultInputModeContext() );
                }
                return inputModeContextValue;
            }
            set
            {
                if( inputModeContextValue != value )
                {
                    // The field is assigned inside the argument list after the old value has been
                    // read, so the handler gets the old and new context in the right order;
                    // setting the same instance again does nothing.
                    OnInputModeContextChanged( inputModeContextValue, inputModeContextValue = value );
                }
            }
        }

        /// <summary>
        /// Invoked by the zoom-to-fit command. Calls ZoomToFitContent().
        /// </summary>
        private static void HandleZoomToFitCommand( object sender, ExecutedRoutedEventArgs executedRoutedEventArgs )
        {
            CanvasControl control = sender as CanvasControl;
            if( control != null )
            {
                control.ZoomToFitContent();
                executedRoutedEventArgs.Handled = true;
            }
        }

        /// <summary>
        /// Invoked by the fit-contents command. Fits the content with the insets parameter if given.
        /// </summary>
        private static void HandleFitContentCommand( object sender, ExecutedRoutedEventArgs executedRoutedEventArgs )
        {
            CanvasControl control = sender as CanvasControl;
            if( control != null )
            {
                // The command parameter can be InsetsD, any IConvertible read as one uniform inset
                // with invariant culture (so "10" becomes 10 on every side), or anything else,
                // which means no margins.
                if( executedRoutedEventArgs.Parameter is InsetsD )
                {
                    control.FitContent3( ( InsetsD ) executedRoutedEventArgs.Parameter );
                }
                else if( executedRoutedEventArgs.Parameter is IConvertible )
                {
                    control.FitContent3( new InsetsD( ( ( IConvertible ) executedRoutedEventArgs.Parameter ).ToDouble( CultureInfo.InvariantCulture.NumberFormat ) ) );
                }
                else
                {
                    control.FitContent4();
                }
                executedRoutedEventArgs.Handled = true;
            }
        }

        /// <summary>
        /// Fires when <see cref="InputModeContext"/> has changed.
        /// </summary>
        [Obfuscation( StripAfterObfuscation = false, Exclude = true )]
        public event PropertyChangedEventHandler InputModeContextChanged
        {
            add { inputModeContextHandler += value; }
            remove { inputModeContextHandler -= value; }
        }

        /// <summary>
        /// Called when <see cref="InputModeContext"/> has changed.
        /// </summary>
        protected virtual void OnInputModeContextChanged( IInputModeContext oldInputModeContext, IInputModeContext newInputModeContext )
        {
            if( inputModeContextHandler != null )
            {
                inputModeContextHandler( this, new PropertyChangedEventArgs( "InputModeContext" ) );
            }
        }

        /// <summary>
        /// Creates a new input mode context instance which is to be configured.
        /// </summary>
        protected virtual IInputModeContext CreateDefaultInputModeContext()
        {
            return new InputModeContext2( this, null, new DelegateLookup( new LookupHandler( ResolveService ), null ) );
        }

        object ResolveService( object forObject, Type type )
        {
            return LookupService( type );
        }

        /// <summary>
        /// Looks up a component instance for the given <see cref="Type"/> at this instance.
        /// </summary>
        protected virtual object LookupService( Type type )
        {
            return lookupProvider.Lookup( this, type );
        }

        /// <summary>
        /// Gets the visual given the <paramref name="canvasObject"/>.
        /// </summary>
        [CanBeNull]
        public Visual GetCanvasObjectVisual( [NotNull] ICanvasObject canvasObject )
        {
            return canvasPicker.GetItemVisual( canvasObject );
        }

        /// <summary>
        /// Provides access to the layout information associated with a canvas object.
        /// <param name="canvasObject">The <paramref name="canvasObject"/> to query for layout.</param>
        /// <returns>The layout of the <paramref name="canvasObject"/>.</returns>
        /// </summary>
        public RectD GetBounds( [NotNull] ICanvasObject canvasObject )
        {
            // Bounds and hit tests go through the object's descriptor for its user object,
            // measured in the control's current Context.
            IBoundsProvider boundsProvider = canvasObject.Descriptor.GetBoundsProvider( canvasObject.UserObject );
            return boundsProvider.GetBounds( Context );
        }

        /// <summary>
        /// Returns a value indicating whether the given canvas object is hit by the given world coordinates.
        /// </summary>
        public bool IsHit( [NotNull] ICanvasObject canvasObject, PointD location )
        {
            return canvasObject.Descriptor.GetHitTestable( canvasObject.UserObject ).IsHit( location, Context );
        }

        /// <summary>
        /// Prints the given contents.
        /// </summary>
        /// <returns>If the document was printed true, false otherwise.</returns>
        [SecurityCritical]
        public virtual bool Print( RectD worldRect, bool showPrintDialog, bool showPreview, InsetsD? pageMargins )
        {
            PrintTicket pt;
            PrintQueue queue;
            bool printed;
            if( showPrintDialog )
            {
                var dialog = new PrintDialog();
                dialog.PageRangeSelection = PageRangeSelection.AllPages;
                dialog.UserPageRangeEnabled = true;
                var result = dialog.ShowDialog();
                // Turned off again after the dialog closes; only the first page is built below
                // whatever range the user picked.
                dialog.UserPageRangeEnabled = false;
                pt = dialog.PrintTicket;
                queue = dialog.PrintQueue;
                // ShowDialog returns a nullable bool; only an explicit true counts as
                // confirmation, and Cancel or closing the dialog means nothing is printed.
                printed = result != null && ( bool ) result && result == true;
            }
            else
            {
                GetDefaultPrintQueue( out queue, out pt );
                // Without a dialog, printing only goes ahead when both a default queue and a
                // ticket can be found.
                printed = queue != null && pt != null;
            }
            if( printed )
            {
                var manager = new CanvasPrinter( this );
                manager.PrintRectangle = worldRect;

                if( showPreview )
                {
                    PrintPreviewState previewState = new PrintPreviewState();
                    previewState.canvas = this;
                    DocumentViewer docViewer = new DocumentViewer();
                    previewState.window = new Window();
                    previewState.window.Owner = Window.GetWindow( this );
                    previewState.window.Content = docViewer;
                    // Gives the viewer a small size before the document is added, since it has not
                    // been laid out yet while the preview window is being built.
                    docViewer.Arrange( new Rect( 0, 0, 200, 200 ) );

                    PageImageableArea ia = queue.GetPrintCapabilities( pt ).PageImageableArea;
                    PageMediaSize mediaSize = NormalizePageSize( pt );
                    // With no explicit margins, the page margins come from the unprintable border:
                    // origin on the top-left, and media size minus origin minus extent on the
                    // bottom-right, or 0 when the extent is unknown.
                    InsetsD margins = pageMargins != null ? ( InsetsD ) pageMargins : new InsetsD( ia.OriginWidth, ia.OriginHeight, mediaSize.Width - ia.OriginWidth - ia.ExtentWidth ?? 0, mediaSize.Height - ia.OriginHeight - ia.ExtentHeight ?? 0 );

                    FixedDocument fixedDocument = manager.CreateFixedDocumentForPages( new PageRange( 1, 1 ),
                                                                          ia,
                                                                          InsetsD.FromThickness( ( Thickness ) margins ),
                                                                          mediaSize );
                    ( ( IAddChild ) docViewer ).AddChild( fixedDocument );

                    // Stored in fields so HandlePrintCommand can print the previewed document to
                    // the queue and ticket that were chosen here.
                    printTicket = pt;
                    printQueue = queue;
                    docViewer.CommandBindings.Add( new CommandBinding( ApplicationCommands.Print, HandlePrintCommand ) );
                    previewState.closedHandler = new EventHandler( previewState.OnWindowClosed );
                    previewState.window.Closed += previewState.closedHandler;
                    // Modal; Print returns true after the preview closes whether or not the user
                    // printed from it.
                    previewState.window.ShowDialog();
                }
                else
                {
                    PageImageableArea ia = queue.GetPrintCapabilities( pt ).PageImageableArea;
                    PageMediaSize mediaSize = NormalizePageSize( pt );
                    InsetsD margins = pageMargins != null ? ( InsetsD ) pageMargins : new InsetsD( ia.OriginWidth, ia.OriginHeight, mediaSize.Width - ia.OriginWidth - ia.ExtentWidth ?? 0, mediaSize.Height - ia.OriginHeight - ia.ExtentHeight ?? 0 );
                    XpsDocumentWriter writer = PrintQueue.CreateXpsDocumentWriter( queue );
                    writer.Write( manager.CreateFixedDocumentForPages( new PageRange( 1, 1 ),
                                                          ia,
                                                          InsetsD.FromThickness( ( Thickness ) margins ),
                                                          mediaSize ),
                                  pt );
                }
                // True means a queue was found and the job was sent, or the preview was shown; it
                // does not confirm that the printer produced output.
                return true;
            }
            return false;
        }

        [SecurityCritical]
        void HandlePrintCommand( object sender, ExecutedRoutedEventArgs args )
        {
            DocumentViewer docViewer = ( DocumentViewer ) sender;
            // Relies on the printQueue and printTicket fields set in Print just before the preview
            // opened.
            XpsDocumentWriter writer = PrintQueue.CreateXpsDocumentWriter( printQueue );
            writer.Write( docViewer.Document.DocumentPaginator, printTicket );
            args.Handled = true;
        }
    }
}
