namespace JetBrains.MelbeTra.Features.Diagramming.Types.UI
{
  using System.Windows.Media;

  /// <summary>Defines the type element node style. </summary>
  public class TypeElementNodeStyle
  {
    /// <summary>Initializes a new instance of the <see cref="TypeElementNodeStyle"/> class.</summary>
    public TypeElementNodeStyle()
      : this(null, string.Empty)
    {
    }

    /// <summary>Initializes a new instance of the <see cref="TypeElementNodeStyle"/> class.  </summary>
    /// <param name="imageSource">The image source.</param>
    /// <param name="name">The name.</param>
    public TypeElementNodeStyle(ImageSource imageSource, string name)
    {
      // The parameterless constructor passes a null image and an empty name, so ImageSource may be
      // null.
      this.ImageSource = imageSource;
      this.TypeElementName = name;
    }

    /// <summary> Gets or sets the image source. </summary>
    public ImageSource ImageSource { get; set; }

    /// <summary> Gets or sets the type element name. </summary>
    public string TypeElementName { get; set; }
  }
}
