namespace zaldaNia.jalsaTro.UI.Model
{
  using System;
  using zaldaNia.Support.Annotations;
  using zaldaNia.jalsaTro.UI.Drawing;
  using zaldaNia.jalsaTro.UI.Drawing.Common;

  /// <summary>
  /// The defaults that are applied to new ports: their style and location model parameter, shared by
  /// all new ports or cloned for each, and whether a port that no edge uses any more is removed.
  /// </summary>
  public class PortDefaults : IPortDefaults
  {
    private IPortStyle style;
    private IPortLocationModelParameter locationModelParameter;
    private bool autoCleanup = true;
    private bool shareStyleInstance = true;
    private bool shareLocationModelParameterInstance = true;

    /// <summary>Ports placed by <paramref name="locationModelParameter"/>, drawn with a style that draws nothing.</summary>
    public PortDefaults([NotNull] IPortLocationModelParameter locationModelParameter)
      : this(VoidPortStyle.Instance, locationModelParameter)
    {
    }

    public PortDefaults([NotNull] IPortStyle style, [NotNull] IPortLocationModelParameter locationModelParameter)
    {
      this.style = style;
      this.locationModelParameter = locationModelParameter;
    }

    /// <summary>A copy of <paramref name="source"/>: its style, location parameter and settings.</summary>
    public PortDefaults([NotNull] IPortDefaults source) : this(source.Style, source.LocationModelParameter)
    {
      autoCleanup = source.AutoCleanup;
      shareStyleInstance = source.ShareStyleInstance;
      shareLocationModelParameterInstance = source.ShareLocationModelParameterInstance;
    }

    [NotNull]
    public IPortStyle Style
    {
      get { return style; }
      set
      {
        if (value == null)
        {
          throw new ArgumentNullException();
        }
        style = value;
      }
    }

    /// <summary>Whether a port is removed when its last edge is; true unless set.</summary>
    public bool AutoCleanup
    {
      get { return autoCleanup; }
      set { autoCleanup = value; }
    }

    public bool ShareStyleInstance
    {
      get { return shareStyleInstance; }
      set { shareStyleInstance = value; }
    }

    /// <summary>The <see cref="Style"/>, or a clone of it when it is not shared.</summary>
    public IPortStyle CreateStyle(IPortOwner owner)
    {
      return shareStyleInstance ? style : (IPortStyle) style.Clone();
    }

    [NotNull]
    public IPortLocationModelParameter LocationModelParameter
    {
      get { return locationModelParameter; }
      set
      {
        if (value == null)
        {
          throw new ArgumentNullException();
        }
        locationModelParameter = value;
      }
    }

    public bool ShareLocationModelParameterInstance
    {
      get { return shareLocationModelParameterInstance; }
      set { shareLocationModelParameterInstance = value; }
    }

    /// <summary>The <see cref="LocationModelParameter"/>, or a clone of it when it is not shared.</summary>
    public IPortLocationModelParameter CreateLocationModelParameter(IPortOwner owner)
    {
      return shareLocationModelParameterInstance ? locationModelParameter : (IPortLocationModelParameter) locationModelParameter.Clone();
    }
  }
}
