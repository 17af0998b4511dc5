using System.IO;
using System.IO.Packaging;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Xps;
using System.Windows.Xps.Packaging;
using zaldaNia.Canvas.Drawing;
using zaldaNia.Support;
using Rectangle = System.Windows.Shapes.Rectangle;

namespace zaldaNia.Canvas.IO {
	/// <summary>
	/// Exports the content of the canvas into an XPS Document.
	/// </summary>
	public class XpsExporter : ICanvasSerializer {
		private readonly PageRenderer configuration;
		private Color backColor;

		/// <summary>
		/// Creates a new XpsExporter with the given configuration.
		/// </summary>
		/// <param name="configuration">the configuration to be used</param>
		public XpsExporter( PageRenderer configuration ) {
			this.configuration = configuration;
		}

		/// <summary>
		/// Gets the <see cref="PageRenderer"/>.
		/// </summary>
		public virtual PageRenderer Configuration {
			get { return configuration; }
		}

		/// <summary>
		/// Gets or sets the <see cref="Color"/> used to fill the background of the export.
		/// </summary>
		public Color BackColor {
			get {
				return backColor;
			}
			set {
				backColor = value;
			}
		}

		/// <summary>
		/// Performs the export.
		/// </summary>
		/// <param name="canvas">the canvas to export</param>
		/// <param name="stream">the stream to write into</param>
		[System.Security.SecurityCritical]
		public virtual void Export( CanvasControl canvas, Stream stream ) {
			// FileMode.Create replaces any content already in the stream's package. The document
			// is closed before its package so that its parts are written first.
			// Both are closed even when the export throws.
			using (Package package = Package.Open( stream, FileMode.Create ))
			using (XpsDocument xpsDoc = new XpsDocument( package )) {
				Export( canvas, xpsDoc );
			}
		}

		/// <summary>
		/// Performs the export.
		/// </summary>
		/// <param name="canvas">the canvas to export</param>
		/// <param name="document">the document to write into</param>
		[System.Security.SecurityCritical]
		public virtual void Export( CanvasControl canvas, XpsDocument document ) {
			// exported content will go here
			CanvasLayer content = new CanvasLayer();

			// Read once so that background, layers and page all use the same size.
			int viewWidth = configuration.ViewWidth;
			int viewHeight = configuration.ViewHeight;

			// add a background to the content (since not all viewer honor a background color specified on the FixedPage)
			if (BackColor != Colors.Transparent) {
				Rectangle background = new Rectangle();
				background.Fill = new SolidColorBrush( BackColor );
				background.Width = viewWidth;
				background.Height = viewHeight;
				background.Arrange( new Rect( 0, 0, viewWidth, viewHeight ) );
				content.Children.Add( background );
			}

			// create a drawing visual to control the export
			DrawingVisual pre = new DrawingVisual();
			// Underlay and overlay draw in page units, which equal view pixels.
			using (DrawingContext preContext = pre.RenderOpen()) {
				DrawUnderlay( configuration, preContext, viewWidth, viewHeight );
			}

			// create a drawing visual to control the export
			DrawingVisual post = new DrawingVisual();
			using (DrawingContext postContext = post.RenderOpen()) {
				DrawOverlay( configuration, postContext, viewWidth, viewHeight );
			}

			// the actual canvas rendering.
			Transform transform;
			System.Windows.Media.Geometry clip;
			IPaintContext canvasContext = configuration.CreateRenderContext( canvas, out transform, out clip );
			Visual canvasVisual = canvas.CreateRenderVisual( canvasContext );

			CanvasLayer contentVisual = new CanvasLayer();
			contentVisual.Add( canvasVisual );
			// apply settings according to WPF and the Drawing Visual
			contentVisual.BitmapScalingMode = BitmapScalingMode.HighQuality;
			// Transform and clip come from CreateRenderContext; the clip is in world units, before
			// the transform.
			contentVisual.Transform = transform;
			contentVisual.Clip = clip;
			// Added before the canvas content so the underlay stays beneath it.
			content.Children.Add( pre );

			// flip things if necessary
			if (canvas.FlowDirection == FlowDirection.RightToLeft) {
				// An extra wrapper applies the mirror after the world-to-page transform; x becomes
				// viewWidth − x.
				contentVisual = new CanvasLayer {Children = {contentVisual}};
				contentVisual.Transform = new MatrixTransform( -1, 0, 0, 1, viewWidth, 0 );
			}

			// assemble the content
			content.Children.Add( contentVisual );
			// Added last so the overlay lies above the canvas content.
			content.Children.Add( post );

			// configure the XPS writer
			XpsDocumentWriter writer = XpsDocument.CreateXpsDocumentWriter( document );

			FixedPage page = new FixedPage();
			double width = viewWidth;
			double height = viewHeight;

			// The wrapper is pinned at the page origin, so view pixel (0,0) is the page's top left
			// corner.
			CanvasLayer scaler = new CanvasLayer();
			scaler.Children.Add( content );
			FixedPage.SetLeft( scaler, 0 );
			FixedPage.SetTop( scaler, 0 );

			page.Width = width;
			page.Height = height;
			page.Children.Add( scaler );
			// The page is exactly the view size, so the whole export fits on one page with no
			// extra border.
			page.ContentBox = new Rect( 0, 0, width, height );
			// Layout must be complete before writing, or the serialized page would lack sizes and
			// positions.
			page.Measure( new Size( width, height ) );
			page.Arrange( new Rect( 0, 0, width, height ) );
			page.UpdateLayout();

			// write
			writer.Write( page );
		}

		/// <summary>
		/// Modify the <see cref="DrawingContext" /> in this method to add content that will be rendered below the canvas content.
		/// This method will be called with the current configuration before exporting.
		/// The default implementation of this method does nothing.
		/// </summary>
		/// <param name="configuration">the current configuration</param>
		/// <param name="context">the context to supply content that will be placed below the canvas content
		/// - null if not applicable (this should never be null)</param>
		/// <param name="width">the width of the target image</param>
		/// <param name="height">the height of the target image</param>
		protected virtual void DrawUnderlay( PageRenderer configuration, DrawingContext context, double width, double height ) {}

		/// <summary>
		/// Modify the <see cref="DrawingContext" /> in this method to add content that will be rendered after the canvas content.
		/// This method will be called with the current configuration before exporting.
		/// The default implementation of this method does nothing.
		/// </summary>
		/// <param name="configuration">the current configuration</param>
		/// <param name="context">the context to supply content that will be placed above the canvas content
		/// - null if not applicable (this should never be null)</param>
		/// <param name="width">the width of the target image</param>
		/// <param name="height">the height of the target image</param>
		protected virtual void DrawOverlay( PageRenderer configuration, DrawingContext context, double width, double height ) {}
	}
}
