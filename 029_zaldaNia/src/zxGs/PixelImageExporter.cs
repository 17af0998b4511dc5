/*
 * Renders a canvas control into a bitmap file through the WPF imaging encoders. A static
 * constructor asks each built-in encoder for its MIME types and file extensions and fills the
 * lookup tables behind the format and extension queries. An Export call resolves a format to a new
 * encoder, applies quality or TIFF settings, and stacks background, content and overlay visuals in
 * one container. That container is rendered into a RenderTargetBitmap, either at once, through the
 * canvas dispatcher, or after a layout pass inside a hidden popup, and is then encoded into the
 * caller's stream.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using System.Windows.Threading;
using zaldaNia.Controls;
using zaldaNia.Controls.Utils;
using zaldaNia.Geometry;
using zaldaNia.Utils;

namespace zxGs {
	public class PixelImageExporter : XgJj {
		private static readonly List<string> supportedFormats;
		private static readonly V3BR<string, Type> encoderTypes;
		private static readonly V3BR<string, string> extensionToFormat;
		private static readonly V3BR<string, string[]> formatToExtensions;
		private readonly vVBn configurator;
		private string format = "image/jpeg";
		private double quality = 0.9;
		private TiffCompressOption tiffCompression;
		private System.Windows.Media.Brush background;
		private BitmapScalingMode scalingMode = BitmapScalingMode.HighQuality;
		private EdgeMode edgeMode;

		static PixelImageExporter() {
			supportedFormats = new List<string>();
			encoderTypes = new u3YR<string, Type>();
			extensionToFormat = new u3YR<string, string>();
			formatToExtensions = new u3YR<string, string[]>();
			// Each codec may list several comma-separated MIME types; every one is registered
			// against the same encoder type and extension list.
			BitmapEncoder[] encoders = new BitmapEncoder[] { new BmpBitmapEncoder(), new GifBitmapEncoder(), new TiffBitmapEncoder(), new PngBitmapEncoder(), new WmpBitmapEncoder(), new JpegBitmapEncoder() };
			for (int i = 0; i < encoders.Length; i++) {
				BitmapEncoder encoder = encoders[i];
				string[] mimeTypes = encoder.CodecInfo.MimeTypes.Split(',');
				for (int j = 0; j < mimeTypes.Length; j++) {
					string mimeType = mimeTypes[j];
					supportedFormats.Add(mimeType);
					if (IsFormatSupported(mimeType)) {
						Type encoderType = encoder.GetType();
						encoderTypes[mimeType] = encoderType;
						string[] extensions = encoder.CodecInfo.FileExtensions.Split(',');
						string[] extensions2 = new string[extensions.Length];
						formatToExtensions[mimeType] = extensions2;
						int k = 0;
						foreach (string extension in extensions) {
							// Extensions arrive with a leading dot, which is dropped, then
							// lowercased: ".JPG" becomes "jpg", matching the lowercasing in
							// GetFormatFromFileName.
							string actualExtension = extension.Substring(1).ToLower();
							extensionToFormat[actualExtension] = mimeType;
							extensions2[k++] = actualExtension;
						}
					}
				}
			}
		}

		public PixelImageExporter([Fxfb] vVBn configurator) {
			this.configurator = configurator;
		}

		public PixelImageExporter(RectD bounds) {
			configurator = new vVBn(bounds, 1d);
		}

		[Fxfb]
		public vVBn Configurator {
			get {
				return configurator;
			}
		}

		[Fxfb]
		public string Format {
			get {
				return format;
			}
			set {
				// Only MIME types gathered by the static constructor are accepted, so the setter
				// throws rather than storing an unknown value.
				if (IsFormatSupported(value)) {
					format = value;
				}
				else {
					throw new FormatException("Format not supported: " + value);
				}
			}
		}

		[DefaultValue(.9)]
		public double Quality {
			get {
				return quality;
			}
			set {
				// Both bounds are inclusive: 0 and 1 are stored, while 1.5 or -0.1 throws.
				if (0 <= value && value <= 1) {
					quality = value;
				}
				else {
					throw new ArgumentOutOfRangeException("value", "Quality has to be between 0 and 1");
				}
			}
		}

		[DefaultValue(TiffCompressOption.Default)]
		public TiffCompressOption TiffCompression {
			get {
				return tiffCompression;
			}
			set {
				tiffCompression = value;
			}
		}

		[DefaultValue(null), CanBeNull]
		public System.Windows.Media.Brush Background {
			get {
				return background;
			}
			set {
				background = value;
			}
		}

		[DefaultValue(BitmapScalingMode.HighQuality)]
		public BitmapScalingMode ScalingMode {
			get {
				return scalingMode;
			}
			set {
				scalingMode = value;
			}
		}

		[DefaultValue(EdgeMode.Unspecified)]
		public EdgeMode EdgeRenderingMode {
			get {
				return edgeMode;
			}
			set {
				edgeMode = value;
			}
		}

		[Fxfb]
		public static List<string> GetSupportedFormats() {
			// Returns a copy, so callers cannot change the shared static list.
			return new List<string>(supportedFormats);
		}

		[Fxfb]
		public static List<string> GetExtensions([Fxfb] string format) {
			try {
				// Copies the stored array; any exception thrown by the lookup yields an empty
				// list.
				return new List<string>(formatToExtensions[format]);
			} catch (Exception) {
				return new List<string>();
			}
		}

		[Fxfb]
		public static string GetFormatFromFileName([Fxfb] string filename) {
			try {
				// Only the text after the last dot counts: "photo.Final.PNG" gives "png". A name
				// without a dot gives an empty extension, and any exception during lookup makes
				// the method return null.
				int pos = filename.LastIndexOf('.');
				string extension = pos >= 0 ? filename.Substring(pos + 1) : string.Empty;
				string actualExtension = extension.ToLower();
				return extensionToFormat[actualExtension];
			} catch (Exception) {
				return null;
			}
		}

		[System.Security.SecurityCritical]
		public virtual void Export([Fxfb] CanvasControl canvas, [Fxfb] Stream stream) {
			Export(canvas, stream, Format);
		}

		[System.Security.SecurityCritical]
		public virtual void Export([Fxfb] CanvasControl canvas, [Fxfb] Stream stream, [Fxfb] string format) {
			Type encoderType = encoderTypes[format];
			if (encoderType == null) {
				throw new FormatException("Format not supported: " + format);
			}
			// A new encoder is created for each export, because a WPF BitmapEncoder can be saved
			// only once.
			BitmapEncoder encoder = Activator.CreateInstance(encoderType) as BitmapEncoder;
			if (encoder == null) {
				throw new FormatException("Format not supported: " + format);
			}
			// Quality is scaled to the 1 to 100 JPEG range and truncated: 0.9 gives 90, and 0 is
			// raised to 1.
			if (encoder is JpegBitmapEncoder) {
				((JpegBitmapEncoder)encoder).QualityLevel = Math.Max(1, Math.Min(100, (int)(quality * 100.0)));
			}
			if (encoder is TiffBitmapEncoder) {
				((TiffBitmapEncoder)encoder).Compression = tiffCompression;
			}
			Export(canvas, stream, encoder);
		}

		[System.Security.SecurityCritical]
		public virtual void Export([Fxfb] CanvasControl canvas, [Fxfb] Stream stream, [Fxfb] BitmapEncoder encoder) {
			// The configurator call with the canvas must run first, because its result supplies
			// part of the content transform and is passed to the canvas to obtain the visual.
			BxAn an = configurator.H0l0(canvas);
			int width = configurator.OVbB();
			int height = configurator.tVbR();
			if (width <= 0) {
				throw new InvalidOperationException("The width and height of the image must be greater than zero.");
			}
			if (height <= 0) {
				throw new InvalidOperationException("The width and height of the image must be greater than zero.");
			}
			RenderTargetBitmap bitmap;
			try {
				bitmap = CreateBitmap(width, height);
			} catch (Exception e) {
				// Any failure while allocating the bitmap, which for large sizes is often lack of
				// memory, is rethrown as an IOException carrying a localized message.
				throw new IOException(Y35W.d("PixelImageExporter.OutOfMemory"), e);
			}
			lxAF container = new lxAF();
			// A transparent or null background adds no rectangle. Because it is added first, it
			// lies beneath every later layer.
			if (Background != null && Background != Brushes.Transparent) {
				System.Windows.Shapes.Rectangle backgroundRectangle = new System.Windows.Shapes.Rectangle();
				backgroundRectangle.Fill = Background;
				backgroundRectangle.Width = bitmap.Width;
				backgroundRectangle.Height = bitmap.Height;
				backgroundRectangle.Arrange(new Rect(0, 0, bitmap.Width, bitmap.Height));
				CanvasControl.NxU3(backgroundRectangle, new Rect(0, 0, bitmap.Width, bitmap.Height));
				container.Add(backgroundRectangle);
			}

			DrawingVisual background2 = new DrawingVisual();
			using (DrawingContext dc = background2.RenderOpen()) {
				RenderBackground(configurator, dc, bitmap.Width, bitmap.Height);
			}

			DrawingVisual overlay = new DrawingVisual();
			using (DrawingContext dc = overlay.RenderOpen()) {
				RenderBackgroundOnTop(configurator, dc, bitmap.Width, bitmap.Height);
			}

			Transform matrixTransform = configurator.wVBt();
			// TransformGroup applies its children in order: first the configurator transform, then
			// the transform from the configurator result, and finally the translation by the
			// area's Left and Top.
			TransformGroup transform = new TransformGroup();
			transform.Children.Add(matrixTransform);
			transform.Children.Add(an.b052);
			transform.Children.Add(new TranslateTransform(Configurator.tVb0().Left, Configurator.tVb0().Top));
			Visual content = canvas.y0lQ(an);
			// A content visual of type lxAF is reused; any other visual is wrapped. Either way
			// the container gets the clip, the transform and the render options.
			lxAF contentContainer = content as lxAF ?? new ContentVisual(content);
			contentContainer.Clip = configurator.y06A();
			contentContainer.Transform = transform;
			contentContainer.KxTW(scalingMode);
			contentContainer.KxTc(edgeMode);
			content = contentContainer;

			if (System.Windows.FlowDirection.RightToLeft == canvas.FlowDirection) {
				// Mirrors the picture horizontally for right-to-left canvases: x maps to
				// PixelWidth minus x, so with a width of 200 a point at x 30 lands at 170.
				container.Transform = new MatrixTransform(-1, 0, 0, 1, bitmap.PixelWidth, 0);
			}
			// Order of addition is drawing order: the subclass background, then the content, then
			// the subclass overlay on top.
			container.Add(background2);
			container.Add(content);
			container.Add(overlay);
			// When the canvas has no dispatcher, or reports 3200, layout is run by hand and
			// rendering happens at once on the calling thread.
			if (canvas.rxIp() == 3200 || canvas.Dispatcher == null) {
				container.Measure(new System.Windows.Size(bitmap.Width, bitmap.Height));
				container.Arrange(new Rect(0, 0, bitmap.Width, bitmap.Height));
				RenderAndSave(stream, encoder, bitmap, container);
			} else if (canvas.rxIp() == 3201) {
				container.Measure(new System.Windows.Size(bitmap.Width, bitmap.Height));
				container.Arrange(new Rect(0, 0, bitmap.Width, bitmap.Height));

				// Invoke blocks until the delegate has run at Loaded priority, so the stream has
				// been written when Export returns.
				canvas.Dispatcher.Invoke(DispatcherPriority.Loaded, new Action(delegate(){
					RenderAndSave(stream, encoder, bitmap, container);
				}));
			} else {
				// Every other value takes the full layout path through a temporary popup.
				LayoutRenderAndSave(stream, encoder, bitmap, container);
			}
		}

		[Fxfb]
		protected virtual BitmapFrame[] GetFrames([Fxfb] RenderTargetBitmap bitmap) {
			BitmapFrame bitmapFrame = BitmapFrame.Create(bitmap);
			return new BitmapFrame[] { bitmapFrame };
		}

		[Fxfb]
		protected virtual RenderTargetBitmap CreateBitmap(int width, int height) {
			// Uses 96 DPI, so Width and Height in device-independent units equal the pixel counts;
			// Pbgra32 keeps an alpha channel for transparent areas.
			return new RenderTargetBitmap(width, height, 96d, 96d, PixelFormats.Pbgra32);
		}

		protected virtual void RenderBackground([Fxfb] vVBn configurator,
		                                     [Fxfb] DrawingContext context, double width, double height) {
		}

		protected virtual void RenderBackgroundOnTop([Fxfb] vVBn configurator,
												  [Fxfb] DrawingContext context, double width, double height) {
		}

		private void RenderAndSave(Stream stream, BitmapEncoder encoder, RenderTargetBitmap bitmap, lxAF visual) {
			bitmap.Render(visual);
			// Freezing makes the rendered bitmap immutable before it is wrapped in encoder frames.
			bitmap.Freeze();
			BitmapFrame[] frames = GetFrames(bitmap);
			encoder.Frames = frames;
			encoder.Save(stream);
		}

		private void LayoutRenderAndSave(Stream stream, BitmapEncoder encoder, RenderTargetBitmap bitmap, lxAF visual) {
			dxTS.NxTe(visual, new Rect(0, 0, bitmap.Width, bitmap.Height));
			// Invalidating forces the next layout pass to measure and arrange the container again
			// at the new size.
			visual.InvalidateMeasure();
			visual.InvalidateArrange();
			UpdateSubTreeLayout(visual);
			RenderAndSave(stream, encoder, bitmap, visual);
		}

		private class ContentVisual : lxAF {
			private object userData;
			private Visual childVisual;
			public ContentVisual(Visual d) {
				ChildVisual = d;
			}

			public object UserData {
				get {
					return userData;
				}
				set {
					userData = value;
				}
			}

			public Visual ChildVisual {
				get {
					return childVisual;
				}
				set {
					// Assigning the current value does nothing. Otherwise the old child is
					// detached and the new one attached; null only detaches.
					if (childVisual != value) {
						if (childVisual != null) {
							Visual e = childVisual;
							// The field is cleared before Remove runs, so during removal the
							// property already reports no child.
							childVisual = null;
							Remove(e);
						}

						childVisual = value;
						if (value != null) {
							Add(childVisual);
						}
					}
				}
			}

			public BitmapEffect ChildBitmapEffect {
				get {
					return VisualBitmapEffect;
				}
				set {
					VisualBitmapEffect = value;
				}
			}
		}

		internal static void UpdateSubTreeLayout(UIElement visual) {
			Dispatcher dispatcher = Dispatcher.CurrentDispatcher;
			Popup popup = null;
			try {
				// The popup stays invisible, zero-sized and non-interactive. Opening it connects
				// the element to a presentation source so WPF lays it out.
				popup = new Popup();
				popup.Child = visual;
				popup.IsHitTestVisible = false;
				popup.Visibility = Visibility.Hidden;
				popup.Width = 0;
				popup.Height = 0;
				popup.Opacity = 0d;
				popup.Focusable = false;
				popup.AllowsTransparency = true;
				popup.IsOpen = true;
				// An empty delegate at Loaded priority makes the calling thread's dispatcher first
				// process pending higher-priority work, which includes layout.
				dispatcher.Invoke(DispatcherPriority.Loaded, new Action(() => { }));
				if (!IsLayoutValid(visual)) {
					// If some element is still not measured or arranged, the dispatcher is pumped
					// again at the lower ContextIdle priority.
					dispatcher.Invoke(DispatcherPriority.ContextIdle,
									  new Action(() => { }));
				}
			} finally {
				if (popup != null) {
					popup.IsOpen = false;
					// Closing the popup and clearing its child releases the element, so it can be
					// rendered or placed elsewhere afterwards.
					popup.Child = null;
				}
			}
		}

		private static bool IsLayoutValid(UIElement visual) {
			if (!visual.IsMeasureValid) {
				return false;
			}
			if (!visual.IsArrangeValid) {
				return false;
			}
			// Walks the visual tree depth-first with an explicit stack; a child that is not a
			// UIElement is skipped together with its descendants.
			Stack<UIElement> toVisit = new Stack<UIElement>();
			toVisit.Push(visual);
			while (toVisit.Count > 0) {
				UIElement element = toVisit.Pop();
				if (!element.IsMeasureValid) {
					return false;
				}
				if (!element.IsArrangeValid) {
					return false;
				}
				for (int i = 0; i < VisualTreeHelper.GetChildrenCount(element); i++) {
					UIElement child = VisualTreeHelper.GetChild(element, i) as UIElement;
					if (child != null) {
						toVisit.Push(child);
					}
				}
			}
			return true;
		}

		public static bool IsFormatSupported([Fxfb] string formatString) {
			return supportedFormats.Contains(formatString);
		}
	}
}
