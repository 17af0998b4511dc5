using System;
using System.ComponentModel;
using System.Reflection;
using zaldaNia.Support.Annotations;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.jalsaTro.UI.Drawing;
using zaldaNia.jalsaTro.UI.Drawing.Common;

namespace zaldaNia.jalsaTro.UI.Model
{
  /// <summary>
  /// Provides configuration options for creating stripes.
  /// </summary>
  [Obfuscation(StripAfterObfuscation = false, Exclude = true, ApplyToMembers = true)]
  public class StripeDefaults : IGroupNodeDefaults
  {
    private ILabelDefaults labelDefaults;
    private INodeStyle style;

    /// <summary>
    /// Gets or sets the insets all around the created stripes.
    /// </summary>
    [DefaultValue(typeof(InsetsD), "0")]
    public InsetsD Insets
    {
      get;
      set;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="StripeDefaults"/> class.
    /// </summary>
    public StripeDefaults():
        this(VoidNodeStyle.Instance, new LabelDefaults(), InsetsD.Empty)
    {
      
    }

    /// <summary>
    /// Creates new defaults for stripes with a specific label defaults.
    /// </summary>
    /// <param name="labelDefaults">the label defaults for a stripe.</param>
    /// <param name="style">the style of a stripe</param>
    /// <param name="insets">the insets for all table items</param>
    public StripeDefaults([NotNull] INodeStyle style, [NotNull] ILabelDefaults labelDefaults, InsetsD insets)
    {
      Insets = insets;
      this.style = style;
      this.labelDefaults = labelDefaults;
    }

    /// <summary>
    /// These defaults agree with the DefaultValue attribute, so designers and serialization treat
    /// 100 as unchanged.
    /// </summary>
    private double size = 100d;

    /// <summary>
    /// The upcoming size of a stripe.
    /// </summary>
    [DefaultValue(100D)]
    public double Size
    {
      get { return size; }
      set
      {
        size = value;
      }
    }

    /// <summary>
    /// Stripes created with these defaults start with a minimum size of 10 unless it is changed.
    /// </summary>
    private double minSize = 10d;

    /// <summary>
    /// The upcoming minimum size of a stripe.
    /// </summary>
    [DefaultValue(10D)]
    public double MinimumSize
    {
      get { return minSize; }
      set
      {
        minSize = value;
      }
    }

    /// <summary>
    /// The upcoming label defaults of a stripe.
    /// </summary>
    [NotNull]
    public ILabelDefaults Labels
    {
      get { return labelDefaults; }
      set
      {
        if (value == null)
        {
          throw new ArgumentNullException();
        }
        labelDefaults = value;
      }
    }

    /// <summary>
    /// The upcoming style of a stripe. This <see cref="INodeStyle">style</see> in intended to be shared amongst all stripes.
    /// </summary>
    [NotNull]
    public INodeStyle Style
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

    private bool shareStyleInstance = true;

    /// <summary>
    /// Whether the <see cref="Style" /> instance is shared instead of copied for each created stripe.
    /// </summary>
    [DefaultValue(true)]
    public bool ShareStyleInstance
    {
      get { return shareStyleInstance; }
      set { shareStyleInstance = value; }
    }

    /// <summary>
    /// Creates a copy of the contained <see cref="Style"/> if <see cref="ShareStyleInstance"/> is false. Otherwise, 
    /// the contained Style will be returned.
    /// </summary>
    /// <returns>the style instance</returns>
    [NotNull]
    public virtual INodeStyle CreateStyle()
    {
      // When styles are shared, changing the returned style changes every stripe that uses it.
      if (!shareStyleInstance)
      {
        return (INodeStyle)Style.Clone();
      }
      return Style;
    }
  }
}
