using System;
using System.Windows;
using System.Windows.Markup;
using zaldaNia.jalsaTro.UI.Drawing;
using zaldaNia.Canvas.Drawing;
using zaldaNia.Canvas.Geometry.Structs;
using System.ComponentModel;
using zaldaNia.Support.Extensions;
using System.Reflection;
using zaldaNia.Canvas.Geometry;
using zaldaNia.jalsaTro.UI.Model;
using zaldaNia.jalsaTro.UI.PortLocationModels;
using zaldaNia.jalsaTro.UI.LabelModels;

namespace zaldaNia.jalsaTro.UI.Markup
{
  /// <summary>
  /// Markup extension for defining a port location parameter
  /// that anchors to a bend of an edge.
  /// </summary>
  [EditorBrowsable(EditorBrowsableState.Advanced), Obfuscation(StripAfterObfuscation = false, Exclude = true, ApplyToMembers = true)]
  public class BendAnchoredParameterExtension : MarkupExtension
  {
    private int index;
    private bool fromSource;

    /// <summary>
    /// Creates a new instance of this class that doesn't have default values.
    /// </summary>
    public BendAnchoredParameterExtension()
    {
    }

    /// <summary>
    /// Creates a new instance of this class with the given parameters.
    /// </summary>
    public BendAnchoredParameterExtension(int index, bool fromSource)
    {
      this.index = index;
      this.fromSource = fromSource;
    }

    /// <summary>
    /// The index of the bend to use.
    /// </summary>
    /// <remarks>
    /// An index of <code>0</code> denotes the first or the last bend, depending on <see cref="FromSource"/>.
    /// </remarks>
    [DefaultValue(0)]
    public int Index
    {
      get { return index; }
      set { this.index = value; }
    }

    /// <summary>
    /// Whether to count from the source bend (true) or the target bend (false).
    /// </summary>
    /// <remarks>
    /// For example, <see cref="BendAnchoredPortLocationModel.FirstBend"/> is the same as setting this property
    /// to <code>true</code> and the <see cref="Index"/> property to <code>0</code>.
    /// </remarks>
    public bool FromSource
    {
      get { return fromSource; }
      set { this.fromSource = value; }
    }

    /// <summary>
    /// Creates the parameter for the current <see cref="Index"/> and <see cref="FromSource"/> values.
    /// </summary>
    /// <returns>
    /// The value that should be used.
    /// </returns>
    /// <param name="serviceProvider">An object that can provide services.</param>
    public override object ProvideValue(IServiceProvider serviceProvider)
    {
      // Index 0 maps to the shared FirstBend or LastBend instances depending on FromSource; other
      // indices create parameters through the model instance.
      if (index == 0)
      {
        if (fromSource)
        {
          return BendAnchoredPortLocationModel.FirstBend;
        }
      }
      else
      {
        if (fromSource)
        {
          return BendAnchoredPortLocationModel.Instance.CreateBendParameter(index);
        }
        // Non-zero index counted from the target side.
        return BendAnchoredPortLocationModel.Instance.CreateReverseBendParameter(index);
      }
      // Reached only for index 0 with FromSource false.
      return BendAnchoredPortLocationModel.LastBend;
    }
  }
}
