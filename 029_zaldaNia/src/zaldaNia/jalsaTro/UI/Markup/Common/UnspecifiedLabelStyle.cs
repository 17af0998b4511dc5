/*
 * Holds shared marker objects that stand for "not specified" on parsed labels, one style and one
 * model parameter. GraphElementCreator matches them by reference and puts the graph's defaults in
 * their place.
 */
using System.Reflection;
using zaldaNia.Canvas;
using zaldaNia.Canvas.Model;
using zaldaNia.Support.Annotations;
using zaldaNia.jalsaTro.UI.Drawing;
using zaldaNia.jalsaTro.UI.Drawing.Common;
using zaldaNia.jalsaTro.UI.LabelModels;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.UI.Markup.Common
{
  /// <summary>
  /// Marker class used for deserialization.
  /// </summary>
  [Obfuscation(ApplyToMembers = true, Exclude = true, StripAfterObfuscation = false)]
  internal sealed class UnspecifiedLabelStyle : ILabelStyle
  {
    /// <summary>
    /// A single shared center parameter of an InteriorStretchLabelModel, used only as a marker
    /// value.
    /// </summary>
    internal static readonly ILabelModelParameter UnspecifiedParameter =
        new InteriorStretchLabelModel().CreateParameter(InteriorStretchLabelModel.Position.Center);

    internal static readonly ILabelStyle Instance = new UnspecifiedLabelStyle();

    /// <summary>
    /// Installs nothing, so the marker draws nothing.
    /// </summary>
    public void Install(ICanvasInstallContext context, ILabel item)
    {
    }
    
    #region Implementation of ICloneable

    /// <summary>
    /// Creates a copy of this instance.
    /// </summary>
    public object Clone()
    {
      // Returns itself so that cloning keeps the marker instance and reference checks still find
      // it.
      return this;
    }

    #endregion

    #region Implementation of ILabelStyle

    /// <summary>
    /// Always hands out LabelPreferredSizeProvider.Instance as its renderer.
    /// </summary>
    public ILabelStyleRenderer Renderer
    {
      get { return LabelPreferredSizeProvider.Instance; }
    }
    #endregion
  }
}
