namespace zaldaNia.Canvas.IO {
  using System.IO;
  using System.Security;

  /// <summary>Writes the content of a canvas to a stream.</summary>
  public interface ICanvasSerializer {
    /// <summary>Gets the options used for writing.</summary>
    SerializationOptions Configuration { get; }

    /// <summary>Writes the content of the given canvas to the given stream.</summary>
    [SecurityCritical]
    void Serialize(CanvasControl canvas, Stream stream);
  }
}
