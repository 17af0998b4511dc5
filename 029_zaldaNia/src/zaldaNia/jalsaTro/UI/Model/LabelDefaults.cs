namespace zaldaNia.jalsaTro.UI.Model
{
  using System;
  using zaldaNia.Support.Annotations;
  using zaldaNia.jalsaTro.UI.Drawing;
  using zaldaNia.jalsaTro.UI.LabelModels;

  /// <summary>
  /// The defaults that are applied to new labels: their style and label model parameter, shared by
  /// all new labels or cloned for each, and whether a label's preferred size follows its text.
  /// </summary>
  public class LabelDefaults : ILabelDefaults
  {
    private ILabelStyle style;
    private ILabelModelParameter labelModelParameter;
    private bool autoAdjustPreferredSize = true;
    private bool shareStyleInstance = true;
    private bool shareLabelModelParameterInstance = true;

    /// <summary>Labels at the center of their node, in the registered label style.</summary>
    public LabelDefaults() : this(InteriorLabelModel.Center)
    {
    }

    /// <summary>Labels placed by <paramref name="labelModelParameter"/>, in the registered label style.</summary>
    public LabelDefaults([NotNull] ILabelModelParameter labelModelParameter)
      : this(ServiceRegistry.GetInstance().GetLabelStyleFactory().Invoke(), labelModelParameter)
    {
    }

    public LabelDefaults([NotNull] ILabelStyle style, [NotNull] ILabelModelParameter labelModelParameter)
    {
      this.style = style;
      this.labelModelParameter = labelModelParameter;
    }

    /// <summary>A copy of <paramref name="source"/>: its style, parameter and settings.</summary>
    public LabelDefaults([NotNull] ILabelDefaults source) : this(source.Style, source.LabelModelParameter)
    {
      autoAdjustPreferredSize = source.AutoAdjustPreferredSize;
      shareStyleInstance = source.ShareStyleInstance;
      shareLabelModelParameterInstance = source.ShareLabelModelParameterInstance;
    }

    [NotNull]
    public ILabelStyle Style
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

    /// <summary>Whether a label's preferred size is measured again when its text changes; true unless set.</summary>
    public bool AutoAdjustPreferredSize
    {
      get { return autoAdjustPreferredSize; }
      set { autoAdjustPreferredSize = value; }
    }

    public bool ShareLabelModelParameterInstance
    {
      get { return shareLabelModelParameterInstance; }
      set { shareLabelModelParameterInstance = value; }
    }

    public bool ShareStyleInstance
    {
      get { return shareStyleInstance; }
      set { shareStyleInstance = value; }
    }

    /// <summary>The <see cref="Style"/>, or a clone of it when it is not shared.</summary>
    public ILabelStyle CreateLabelStyle(ILabelOwner owner)
    {
      return shareStyleInstance ? style : (ILabelStyle) style.Clone();
    }

    [NotNull]
    public ILabelModelParameter LabelModelParameter
    {
      get { return labelModelParameter; }
      set
      {
        if (value == null)
        {
          throw new ArgumentNullException();
        }
        labelModelParameter = value;
      }
    }

    /// <summary>The <see cref="LabelModelParameter"/>, or a clone of it when it is not shared.</summary>
    public ILabelModelParameter CreateLabelModelParameter(ILabelOwner owner)
    {
      return shareLabelModelParameterInstance ? labelModelParameter : (ILabelModelParameter) labelModelParameter.Clone();
    }
  }
}
