using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using zaldaNia.Canvas.Drawing;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas.Model;
using zaldaNia.Support;
using FlowDirection = System.Windows.FlowDirection;
using Rectangle = System.Windows.Shapes.Rectangle;

namespace zaldaNia.Canvas.IO {

  /// <summary>
  /// Instances of this class can be used to export the content of a <see cref="CanvasControl"/> into an image file or stream.
  /// </summary>
  public class PixelImageExporter : ICanvasSerializer {
    private static readonly List<string> supportedFormats;
    private static readonly IRemovableMap<string, Type> encoderTypes;
    private static readonly IRemovableMap<string, string> extensionFormats;
    private static readonly IRemovableMap<string, string[]> formatExtensions;

    private readonly PageRenderer configuration;

    /// <summary>
    /// Builds the lookup tables once from the codec info of the built-in WPF encoders.
    /// </summary>
    static PixelImageExporter() {
      supportedFormats = new List<string>();
      encoderTypes = new DefaultKeyMap<string, Type>();
      extensionFormats = new DefaultKeyMap<string, string>();
      formatExtensions = new DefaultKeyMap<string, string[]>();

      BitmapEncoder[] codecs = new BitmapEncoder[] {
        new BmpBitmapEncoder(),
        new GifBitmapEncoder(),
        new TiffBitmapEncoder(),
        new PngBitmapEncoder(),
        new WmpBitmapEncoder(),
        new JpegBitmapEncoder(),
      };

      foreach (BitmapEncoder encoder in codecs) {
        string mimeTypes = encoder.CodecInfo.MimeTypes;
        // CodecInfo.MimeTypes is a comma-separated list. Each mime type is registered separately
        // and maps to the same encoder type.
        string[] mimeTypeArray = mimeTypes.Split( new[] { ',' } );
        foreach (string mimeType in mimeTypeArray) {
          supportedFormats.Add( mimeType );
          if (!IsFormatSupported( mimeType ))
            continue;
          Type encoderType = encoder.GetType();
          encoderTypes[mimeType] = encoderType;
          string fileExtensions = encoder.CodecInfo.FileExtensions;
          string[] fileExtensionArray = fileExtensions.Split( new[] { ',' } );
          string[] mimeTypesWithoutIndependentSeparators = new string[fileExtensionArray.Length];
          formatExtensions[mimeType] = mimeTypesWithoutIndependentSeparators;
          int counter = 0;
          foreach (string fileExtension in fileExtensionArray) {
            // Extensions are reported with a leading dot, such as ".jpg", which Substring(1)
            // removes. They are lowercased so lookups ignore case. If two formats share an
            // extension, the later one overwrites the earlier mapping.
            string extension = fileExtension.Substring( 1 ).ToLower();
            extensionFormats[extension] = mimeType;
            mimeTypesWithoutIndependentSeparators[counter++] = extension;
          }
        }
      }
    }

    /// <summary>
    /// Gets a collection of all supported image formats.
    /// </summary>
    public static List<string> GetSupportedFormats() {
      // A copy is returned so callers cannot change the shared static list.
      return new List<string>( supportedFormats );
    }

    /// <summary>
    /// Gets a list of all supported file name extensions for a given format.
    /// </summary>
    ///
    /// <param name="format">the format as mime type</param>
    public static List<string> GetExtensions( string format ) {
      // Any exception from the lookup is turned into an empty list.
      try {
        return new List<string>( formatExtensions[format] );
      } catch (Exception) {
        return new List<string>();
      }
    }

    /// <summary>
    /// Gets the proper mime type for a given file name extentsion.
    /// </summary>
    ///
    /// <param name="fileName">the file name whose extension is used</param>
    public static string GetFormatForFileName( string fileName ) {
      try {
        // "diagram.PNG" gives "png". A name without a dot looks up the empty string. Any failure,
        // including a null fileName, returns null.
        int index = fileName.LastIndexOf( '.' );
        string extension = index < 0 ? string.Empty : fileName.Substring( index + 1 );
        string lowerCase = extension.ToLower();
        return extensionFormats[lowerCase];
      } catch (Exception) {
        return null;
      }
    }

    /// <summary>
    /// Determines whether the given format string for an output format is a
    /// valid mime type.
    /// </summary>
    ///
    /// <param name="formatString">the format string to test</param>
    public static bool IsFormatSupported( string formatString ) {
      return supportedFormats.Contains( formatString );
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="PixelImageExporter" /> class.
    /// </summary>
    /// <param name="configuration">the <see cref="PageRenderer" /> which specifies the
    /// world dimensions and get exported.</param>
    public PixelImageExporter( PageRenderer configuration ) {
      this.configuration = configuration;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="PixelImageExporter" /> class.
    /// </summary>
    /// <param name="worldBounds">the world bounds of the area to be exported</param>
    public PixelImageExporter( RectD worldBounds ) {
      configuration = new PageRenderer( worldBounds );
    }

    /// <summary>
    /// Gets the exporter configuration used for this exporter. 
    /// </summary>
    public virtual PageRenderer Configuration {
      get { return configuration; }
    }

    /// <summary>
    /// Gets or sets the output format for this exporter.
    /// The default value is the mime type for jpeg.
    /// </summary>
    /// <seealso cref="IsFormatSupported(string)"/>
    ///
    /// <exception cref="FormatException">if the given format is not supported, a FormatException is thrown</exception>
    public string OutputFormat {
      get {
        return outputFormat;
      }
      set {
        if (IsFormatSupported( value )) {
          outputFormat = value;
        } else {
          throw new FormatException( "Format not supported: " + value );
        }
      }
    }

    /// <summary>
    /// Gets or sets the quality used for the exported image
    ///.
    /// <seealso cref="JpegBitmapEncoder.QualityLevel"/>
    ///
    /// <exception cref="ArgumentOutOfRangeException">the value is not between 0 and 1</exception>
    /// </summary>
    [System.ComponentModel.DefaultValue( 0.9 )]
    public double Quality {
      get {
        return this.quality;
      }
      set {
        if (0d <= value && value <= 1d) {
          this.quality = value;
        } else {
          throw new ArgumentOutOfRangeException( "Quality has to be between 0 and 1" );
        }
      }
    }

    /// <summary>
    /// Gets or sets the <see cref="TiffCompressOption"/> used for the exported image.
    /// </summary>
    [System.ComponentModel.DefaultValue( TiffCompressOption.Default )]
    public TiffCompressOption Compression {
      get {
        return this.compression;
      }
      set {
        this.compression = value;
      }
    }

    /// <summary>
    /// Gets or sets the Brush used to fill the background of the export.
    /// Note, that if the Background brush is
    /// <see cref="Brushes.Transparent"/>, the output file's format has to support transparency!
    /// </summary>
    [System.ComponentModel.DefaultValue( null )]
    public Brush Background {
      get {
        return background;
      }
      set {
        background = value;
      }
    }

    /// <summary>
    /// Gets or sets the bitmap scaling mode of the exported image which is used to allow for an adjusted balance between
    /// high image quality and performance.
    /// </summary>
    /// <see cref="BitmapScalingMode"/>
    [System.ComponentModel.DefaultValue( BitmapScalingMode.HighQuality )]
    public BitmapScalingMode BitmapScalingMode {
      get {
        return bitmapScalingMode;
      }
      set {
        bitmapScalingMode = value;
      }
    }

    /// <summary>
    /// Gets or sets the EdgeMode of the exported image.
    /// </summary>
    /// <see cref="EdgeMode"/>
    [System.ComponentModel.DefaultValue( EdgeMode.Unspecified )]
    public EdgeMode EdgeMode {
      get {
        return edgeMode;
      }
      set {
        edgeMode = value;
      }
    }

    /// <summary>
    /// Exports the given canvas into the given output stream.
    /// The output type is determined by the <see cref="OutputFormat"/>.
    /// </summary>
    ///
    /// <param name="canvas">the canvas to be exported</param>
    /// <param name="stream">output stream the exported image will be written to</param>
    [System.Security.SecurityCritical]
    public virtual void Export( CanvasControl canvas, Stream stream ) {
      Export( canvas, stream, OutputFormat );
    }

    /// <summary>
    /// Exports the given canvas into the given output stream.
    /// The output type is determined by the given output format.
    /// </summary>
    ///
    /// <param name="canvas">the canvas to be exported</param>
    /// <param name="stream">output stream the exported image will be written to</param>
    /// <param name="format">the desired output format</param>
    [System.Security.SecurityCritical]
    public virtual void Export( CanvasControl canvas, Stream stream, string format ) {
      Type encoderType = encoderTypes[format];
      if (encoderType == null) {
        throw new FormatException( "Format not supported: " + format );
      }

      // A new encoder is created for every export, since a WPF BitmapEncoder can be saved only
      // once.
      BitmapEncoder encoder = Activator.CreateInstance( encoderType ) as BitmapEncoder;
      if (encoder == null) {
        throw new FormatException( "Format not supported: " + format );
      }

      // handle jpeg export
      if (encoder is JpegBitmapEncoder) {
        JpegBitmapEncoder jpegEncoder = (JpegBitmapEncoder)encoder;
        // Quality 0.9 gives 90. Quality 0 gives 0, which is raised to 1, because JPEG QualityLevel
        // accepts only 1 to 100.
        jpegEncoder.QualityLevel = Math.Max( 1, Math.Min( 100, (int)( Quality * 100 ) ) );
      }

      // handle tiff export
      if (encoder is TiffBitmapEncoder) {
        ( (TiffBitmapEncoder)encoder ).Compression = Compression;
      }

      Export( canvas, stream, encoder );
    }

    /// <summary>
    /// Exports the given canvas into the given output stream using the given <see cref="BitmapEncoder"/>. 
    /// </summary>
    ///
    /// <param name="canvas">the canvas to be exported</param>
    /// <param name="stream">output stream the exported image will be written to</param>
    /// <param name="encoder">the encoder to be used for encoding during the export</param>
    [System.Security.SecurityCritical]
    public virtual void Export( CanvasControl canvas, Stream stream, BitmapEncoder encoder ) {

      RenderTargetBitmap rtb;
      try {
        // Large ViewWidth × ViewHeight sizes can fail to allocate. Any failure is reported as an
        // IOException with the original as inner exception.
        rtb = CreateBitmap( configuration.ViewWidth, configuration.ViewHeight );
      } catch (Exception ex) {
        throw new IOException( Resources.GetString( "PixelImageExporter.OutOfMemory" ), ex );
      }

      CanvasLayer content = new CanvasLayer();

      // render background
      if (Background != null && Background != Brushes.Transparent) {
        Rectangle background = new Rectangle();
        background.Fill = Background;
        background.Width = rtb.Width;
        background.Height = rtb.Height;
        // The rectangle is not in a window's layout tree, so it is arranged by hand to get its
        // size.
        background.Arrange( new Rect( 0, 0, rtb.Width, rtb.Height ) );
        CanvasControl.SetElementBounds( background, new Rect( 0, 0, rtb.Width, rtb.Height ) );
        content.Add( background );
      }

      // Create a DrawingVisual to control the export.
      DrawingVisual preVisual = new DrawingVisual();
      // Underlay and overlay draw in image pixel coordinates, not world coordinates.
      using (DrawingContext preDC = preVisual.RenderOpen()) {
        DrawUnderlay( configuration, preDC, rtb.Width, rtb.Height );
      }

      // Create a DrawingVisual to control the export.
      DrawingVisual postVisual = new DrawingVisual();
      using (DrawingContext postDC = postVisual.RenderOpen()) {
        DrawOverlay( configuration, postDC, rtb.Width, rtb.Height );
      }

      // Contains the actual canvas rendering
      Transform transform;
      System.Windows.Media.Geometry clip;
      IPaintContext context = configuration.CreateRenderContext( canvas, out transform, out clip );
      Visual contentVisual = canvas.CreateRenderVisual( context );

      // A CanvasLayer takes the settings directly; any other visual is wrapped so the
      // world-to-pixel transform still applies.
      if (contentVisual is CanvasLayer) {
        ( (CanvasLayer)contentVisual ).Clip = clip;
        ( (CanvasLayer)contentVisual ).Transform = transform;
        ( (CanvasLayer)contentVisual ).BitmapScalingMode = BitmapScalingMode;
        ( (CanvasLayer)contentVisual ).EdgeMode = EdgeMode;
      } else {
        contentVisual = new SingleVisualHost( contentVisual ) {
          BitmapScalingMode = BitmapScalingMode,
          EdgeMode = EdgeMode,
          Transform = transform,
          Clip = clip,
        };
      }

      // flip things if necessary
      if (canvas.FlowDirection == FlowDirection.RightToLeft) {
        // Mirrors horizontally: x becomes PixelWidth − x. With width 200, x 10 maps to 190.
        content.Transform = new MatrixTransform( -1, 0, 0, 1, rtb.PixelWidth, 0 );
      }

      // Now insert the visuals in the root visual
      content.Add( preVisual );
      content.Add( contentVisual );
      content.Add( postVisual );

      // Without Measure and Arrange, the unhosted layer would have no layout and render nothing at
      // its size.
      content.Measure( new Size( configuration.ViewWidth, configuration.ViewHeight ) );
      content.Arrange( new Rect( 0, 0, configuration.ViewWidth, configuration.ViewHeight ) );
      rtb.Render( content );
      // Frozen so BitmapFrame.Create can use the bitmap as is.
      rtb.Freeze();

      // write it out
      BitmapFrame[] frames = CreateFrames( rtb );
      encoder.Frames = frames;
      encoder.Save( stream );
    }

    /// <summary>
    /// Returns the <see cref="System.Windows.Media.Imaging.BitmapFrame">BitmapFrames</see> to
    /// be used when encoding the given <see cref="System.Windows.Media.Imaging.RenderTargetBitmap">Bitmap</see>.
    ///</summary>
    ///
    /// <param name="bitmap">the bitmap to be encoded</param>
    /// <returns>the frames to use. For most encoders only one frame is necessary</returns>
    protected virtual BitmapFrame[] CreateFrames( RenderTargetBitmap bitmap ) {
      BitmapFrame frame = BitmapFrame.Create( bitmap );
      return new[] { frame };
    }

    /// <summary>
    /// Returns a <see cref="System.Windows.Media.Imaging.RenderTargetBitmap">Bitmap</see> with the
    /// given width and height to export to.
    ///</summary>
    ///
    /// <param name="width">the desired width of the bitmap</param>
    /// <param name="height">the height width of the bitmap</param>
    protected virtual RenderTargetBitmap CreateBitmap( int width, int height ) {
      // At 96 DPI one device-independent unit equals one pixel, so ViewWidth is the pixel width of
      // the file.
      return new RenderTargetBitmap( width, height, 96, 96, PixelFormats.Pbgra32 );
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

    private string outputFormat = "image/jpeg";

    private TiffCompressOption compression;

    private Brush background;

    private BitmapScalingMode bitmapScalingMode = BitmapScalingMode.HighQuality;

    private EdgeMode edgeMode;

    private double quality = 0.9;
  }
}
