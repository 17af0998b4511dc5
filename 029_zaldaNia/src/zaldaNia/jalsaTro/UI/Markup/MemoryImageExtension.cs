using System;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Security;
using System.Windows.Markup;
using System.Windows.Media.Imaging;

namespace zaldaNia.jalsaTro.UI.Markup
{
  /// <summary>
  /// A markup extension that can serialize arbitrary images in memory.
  /// </summary>
  /// <remarks>
  /// This markup extension allows to serialize bitmap images as part of the serialization of a <see cref="zaldaNia.Canvas.ICanvasObject"/>.
  /// The image is serialized as Base64 encoded string, either from its original stream or else in PNG (Portable Network Graphics) format.
  /// </remarks>
  [ContentProperty("ImageData")]
  [Obfuscation(StripAfterObfuscation = false, ApplyToMembers = true, Exclude = true)]
  [EditorBrowsable(EditorBrowsableState.Advanced)]
  public class MemoryImageExtension : MarkupExtension
  {
    // The image data.
    private string imageData;

    /// <summary>
    /// Gets or sets the string representation of the memory image.
    /// </summary>
    /// <value>bitmap data serialized as base 64 text.</value>
    [zaldaNia.jalsaTro.GraphML.Writer.GraphML(WriteAsAttribute = zaldaNia.jalsaTro.GraphML.Xaml.XamlAttributeWriteMode.Never)]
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
    /// Initializes a new instance of the <see cref="MemoryImageExtension"/> class
    /// using the specified bitmap.
    /// </summary>
    /// <param name="bs">The image to serialize.</param>
    [SecuritySafeCritical]
    public MemoryImageExtension(BitmapSource bs)
    {
      // is there an original stream?
      BitmapImage bi = bs as BitmapImage;
      // A BitmapImage loaded from a stream still holds the encoded bytes, so copying them keeps
      // the original file format rather than re-encoding.
      if (bi != null && bi.StreamSource != null)
      {
        // yes - write entire stream
        Stream source = bi.StreamSource;
        // Rewinds a seekable stream first, so data that has already been read is copied in full.
        if (source.CanSeek)
        {
          source.Position = 0;
        }
        using (MemoryStream copy = new MemoryStream())
        {
          int buflen = 1024;
          byte[] buffer = new byte[buflen];
          int readlen;
          // This reads the source in 1024-byte blocks until Read returns 0. A 2500-byte stream
          // takes three reads of 1024, 1024 and 452 bytes.
          while ((readlen = source.Read(buffer, 0, buflen)) > 0)
          {
            copy.Write(buffer, 0, readlen);
          }
          // With InsertLineBreaks the Base64 text is wrapped every 76 characters, which keeps long
          // content readable in the markup.
          imageData = Convert.ToBase64String(copy.ToArray(), Base64FormattingOptions.InsertLineBreaks);
        }
        return;
      }

      // no - write entire bitmap
      using (MemoryStream ms = new MemoryStream())
      {
        // Any other BitmapSource is re-encoded as a single-frame PNG, so its pixels survive but
        // its original format does not.
        BitmapEncoder encoder = new PngBitmapEncoder();
        encoder.Frames.Add(BitmapFrame.Create(bs));
        encoder.Save(ms);

        imageData = Convert.ToBase64String(ms.ToArray(),
            Base64FormattingOptions.InsertLineBreaks);
      }
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="MemoryImageExtension"/> class
    /// using the specified image data.
    /// </summary>
    /// <param name="imageData">The image data.</param>
    public MemoryImageExtension(string imageData)
    {
      // The text is stored as given and is not checked until ProvideValue decodes it.
      this.imageData = imageData;       
    }

    private BitmapDecoder DecodeBitmap(Stream stream)
    {
      return BitmapDecoder.Create(
        stream,
        BitmapCreateOptions.PreservePixelFormat,
        BitmapCacheOption.Default);
    }

    /// <summary>
    /// Returns an object that is provided as the value of the target property for markup extension.
    /// </summary>
    /// <param name="serviceProvider">Object that can provide services for the markup extension.</param>
    /// <returns>
    /// The object value to set on the property where the extension is applied.
    /// </returns>
    public override object ProvideValue(IServiceProvider serviceProvider)
    {
      if (ImageData != null)
      {
        // Text that is not valid Base64 throws a FormatException here instead of returning null.
        byte[] imageBytes = Convert.FromBase64String(ImageData);
        // The stream is not disposed because the decoder, created with the default cache option,
        // may still read from it after this method returns.
        Stream imageStream = new MemoryStream(imageBytes);

        BitmapDecoder decoder = DecodeBitmap(imageStream);
        if (decoder != null && decoder.Frames.Count > 0)
        {
          // Only the first frame is used, so any further frames of a multi-frame image are
          // dropped.
          return decoder.Frames[0];
        }
      }

      // A null ImageData, or a decoder that yields no frames, gives a null value for the target
      // property.
      return null;
    }
  }
}
