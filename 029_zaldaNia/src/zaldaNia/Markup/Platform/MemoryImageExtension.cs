using System.IO;
using System.Security;
using System.Windows.Markup;
using System.Windows.Media.Imaging;
using System;
using System.ComponentModel;
using System.Reflection;
using zaldaNia.GraphML;

namespace zaldaNia.Markup.Platform
{
  /// <summary>
  /// Represents a markup extension that serializes an actual bitmap source image to a string.
  /// </summary>
  [ContentProperty("ImageData")]
  [EditorBrowsable(EditorBrowsableState.Advanced)]
  [Obfuscation(StripAfterObfuscation = false, ApplyToMembers = false, Exclude = true)]
  public class MemoryImageExtension : MarkupExtension
  {
    private string imageData;

    /// <summary>
    /// Gets or sets the serialized image.
    /// </summary>
    /// <value>A string containing the base64binary representation of the serialized <see cref="BitmapSource"/>.</value>
    [GraphML(WriteAsAttribute = XamlAttributeWritePolicy.Never)]
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public string ImageData
    {
      get { return imageData; }
      set { imageData = value; }
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="MemoryImageExtension"/> class.
    /// </summary>
    public MemoryImageExtension() { }

    /// <summary>
    /// Initializes a new instance of the <see cref="MemoryImageExtension"/> class.
    /// </summary>
    /// <param name="source">The source.</param>
    [SecuritySafeCritical]
    public MemoryImageExtension(BitmapSource source)
    {
      // A BitmapImage that has a stream keeps its original encoded bytes; anything else is
      // re-encoded as PNG.
      BitmapImage image = source as BitmapImage;
      if (image != null && image.StreamSource != null)
      {
        using (MemoryStream memoryStream = new MemoryStream())
        {
          // Rewinds a seekable stream first, so data that has already been read is copied in full.
          if (image.StreamSource.CanSeek)
          {
            image.StreamSource.Position = 0;
          }
          image.StreamSource.CopyTo(memoryStream);
          // we need to pass the InsertLineBreaks flag here to play nice with the GML serialization
          ImageData = Convert.ToBase64String(memoryStream.ToArray(), Base64FormattingOptions.InsertLineBreaks);
        }
      }
      else
      {
        using (MemoryStream memoryStream = new MemoryStream())
        {
          PngBitmapEncoder encoder = new PngBitmapEncoder();
          // Only a single frame is written.
          encoder.Frames.Add(BitmapFrame.Create(source));
          encoder.Save(memoryStream);
          // we need to pass the InsertLineBreaks flag here to play nice with the GML serialization
          ImageData = Convert.ToBase64String(memoryStream.ToArray(), Base64FormattingOptions.InsertLineBreaks);
        }
      }
    }

    private BitmapDecoder CreateBitmapDecoder(Stream iconStream) {
      // Default cache means decoding reads the stream lazily, so ProvideValue does not dispose the
      // stream.
      return BitmapDecoder.Create(iconStream, BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.Default);
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="MemoryImageExtension"/> class.
    /// </summary>
    /// <param name="imageData">The serialized image data string.</param>
    public MemoryImageExtension(string imageData)
    {
      this.ImageData = imageData;
    }

    /// <summary>
    /// Returns an object that is set as the value of the target property of the markup extension.
    /// </summary>
    /// <returns>The object value to set on the property where the extension is applied.</returns>
    public override object ProvideValue(IServiceProvider serviceProvider)
    {
      // A missing ImageData gives null rather than an error; malformed base64 still throws
      // FormatException.
      if (ImageData == null)
      {
        return null;
      }

      Stream iconStream = new MemoryStream(Convert.FromBase64String(ImageData));
      BitmapDecoder decoder = CreateBitmapDecoder(iconStream);
      if (decoder != null && decoder.Frames.Count > 0)
      {
        // Only the first frame is used.
        return decoder.Frames[0];
      }

      return null;
    }
  }
}
