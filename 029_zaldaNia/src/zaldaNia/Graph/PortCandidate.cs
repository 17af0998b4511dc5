using System;

namespace zaldaNia.Graph
{
  /// <summary>
  /// Base class for a port description that provides a style, a location parameter
  /// and a tag and that can own labels.
  /// </summary>
  public abstract class PortCandidate : LabelOwnerEntry
  {
    internal PortCandidate([NotNull] IPortStyle style, [NotNull] IPortLocationModelParameter locationParameter)
    {
      this.style = style;
      this.locationParameter = locationParameter;
    }

    /// <summary>
    /// Setters validate and then call this, so the subclass decides how the change reaches the
    /// model; the stored field is updated only through SetStyle.
    /// </summary>
    internal abstract void ApplyStyle(IPortStyle newStyle);

    internal abstract void ApplyLocationParameter(IPortLocationModelParameter newParameter);

    /// <summary>
    /// Gets or sets additional user data.
    /// </summary>
    [CanBeNull]
    public abstract object Tag { get; set; }

    /// <summary>
    /// Returns the port this instance describes.
    /// </summary>
    [NotNull]
    public abstract IPort GetPort();

    /// <summary>
    /// Gets or sets the style of the port.
    /// </summary>
    [NotNull]
    public virtual IPortStyle Style
    {
      get { return style; }
      set
      {
        if (value == null)
        {
          throw new ArgumentNullException("value");
        }
        // The field is not written here; if ApplyStyle never calls SetStyle, the getter keeps
        // returning the old style.
        ApplyStyle(value);
      }
    }

    internal void SetStyle(IPortStyle newStyle)
    {
      style = newStyle;
    }

    /// <summary>
    /// Gets or sets the location parameter of the port.
    /// </summary>
    [NotNull]
    public virtual IPortLocationModelParameter LocationParameter
    {
      get { return locationParameter; }
      set
      {
        if (value == null)
        {
          throw new ArgumentNullException("value");
        }
        // As with Style, the stored parameter changes only when the subclass calls
        // SetLocationParameter.
        ApplyLocationParameter(value);
      }
    }

    internal void SetLocationParameter(IPortLocationModelParameter newParameter)
    {
      locationParameter = newParameter;
    }

    private IPortStyle style;
    private IPortLocationModelParameter locationParameter;
  }
}
