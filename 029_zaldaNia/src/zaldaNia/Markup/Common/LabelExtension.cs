using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Markup;

using zaldaNia.Geometry;
using zaldaNia.Graph;
using zaldaNia.GraphML;

namespace zaldaNia.Markup.Common
{
  /// <summary>
  /// This MarkupExtension can be used to create <see cref="ILabel"/>
  /// instances.
  /// By default the created labels use <see cref="UnspecifiedLabelStyle.Instance"/> as style and
  /// <see cref="UnspecifiedLabelStyle.UnspecifiedParameter"/> as layout parameter.
  /// </summary>
  [MarkupExtensionReturnType(typeof(ILabel))]
  [GraphML(Name = "Label")]
  [EditorBrowsable(EditorBrowsableState.Advanced)]
  [Obfuscation(Exclude = true, StripAfterObfuscation = false, ApplyToMembers = false)]
  public sealed class LabelExtension : MarkupExtension
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="LabelExtension"/> class.
    /// </summary>
    public LabelExtension()
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="LabelExtension"/> class that 
    /// configures the <see cref="Text"/> that will be created.
    /// </summary>
    /// <param name="text">The text.</param>
    public LabelExtension(string text)
    {
      Text = text;
    }

    [CanBeNull]
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    [DefaultValue("")]
    [GraphML(WriteAsAttribute = XamlAttributeWritePolicy.Never, Shareable = GraphMLSharingPolicy.Never, Name = "Text")]
    public string Text { get; set; }

    /// <summary>
    /// Gets or sets the layout parameter this extension should provide.
    /// </summary>
    /// <value>
    /// If this property is set, the appropriate property of the label will be set to the given value; the default is <see langword="null" />.
    /// </value>
    /// <seealso cref="ILabel.LayoutParameter"/>
    [DefaultValue(null)]
    [GraphML(Name = "LayoutParameter")]
    [CanBeNull]
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public ILabelModelParameter LayoutParameter { get; set; }

    /// <summary>
    /// Gets or sets the style this extension should provide.
    /// </summary>
    /// <value>
    /// If this property is set, the appropriate property of the label will be set to the given value; the default is <see langword="null" />.
    /// </value>
    /// <seealso cref="ILabel.Style"/>
    [CanBeNull]
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    [DefaultValue(null)]
    [GraphML(Name = "Style")]
    public ILabelStyle Style { get; set; }

    /// <summary>
    /// Gets or sets the preferred size this extension should provide.
    /// </summary>
    /// <value>
    /// If this property has been set, the appropriate property of the label will be set
    /// to the given value; otherwise the label gets <see cref="SizeD.Empty"/>. Note that the preferred size 
    /// is only applied if parsing of preferred sizes is enabled in the parse context.
    /// </value>
    /// <seealso cref="ILabel.PreferredSize"/>
    [DefaultValue(typeof(SizeD), "Empty")]
    [GraphML(Name = "PreferredSize")]
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public SizeD PreferredSize
    {
      // Reading returns the stored value even if it was never set, so callers cannot tell a
      // default from an explicit value here; only ProvideValue sees the set flag.
      get { return _preferredSize; }
      set
      {
        _preferredSize = value;
        // The flag makes an explicit assignment win even when the value equals the default, so
        // setting Empty still counts as set.
        _preferredSizeSet = true;
      }
    }

    /// <summary>
    /// Gets or sets the user data this extension should provide.
    /// </summary>
    /// <value>
    /// If this value is set, the appropriate property of the label will be set to the given value; the default is <see langword="null" />.
    /// </value>
    /// <seealso cref="ILabel.Tag"/>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    [DefaultValue(null)]
    [GraphML(Name = "Tag")]
    public object Tag { get; set; }

    /// <summary>
    /// Provide the value for a label.
    /// </summary>
    /// <param name="serviceProvider">A service provider.</param>
    /// <returns>An <see cref="ILabel"/>.</returns>
    public override object ProvideValue(IServiceProvider serviceProvider)
    {
      bool styleConstrainted = false;
      bool tagConstrained = false;
      bool parameterConstrained = false;
      // Without a parse context no constraint applies and preferred-size parsing counts as
      // enabled, so every configured value is used.
      var labelContext = 
          serviceProvider.GetService(typeof(IParseContext)) as IParseContext;
      if (labelContext != null)
      {
        // A constraint counts only when its flags include every bit of Label, so a constraint that
        // names only some label kinds does not block the style.
        styleConstrainted = (labelContext.GetProperty<GraphItemTypes>(
          ContextKeys.StyleConstraint) & GraphItemTypes.Label) == GraphItemTypes.Label;
        tagConstrained = (labelContext.GetProperty<GraphItemTypes>(
          ContextKeys.TagConstraint) & GraphItemTypes.Label) == GraphItemTypes.Label;
        parameterConstrained = (labelContext.GetProperty<GraphItemTypes>(
          ContextKeys.LayoutParameterConstraint) & GraphItemTypes.Label) == GraphItemTypes.Label;
      }

      // A constrained or missing layout parameter falls back to the unspecified parameter, so the
      // label never gets a null parameter; a null Text becomes an empty string.
      var label = new SimpleLabel(null, Text ?? string.Empty,
        !parameterConstrained && LayoutParameter != null ? LayoutParameter : UnspecifiedLabelStyle.UnspecifiedParameter );

      // The size is applied only when it was set explicitly and the context, if present, enables
      // preferred-size parsing; otherwise the label gets Empty.
      if(!_preferredSizeSet || labelContext != null && !labelContext.GetProperty<bool>(ContextKeys.PreferredSizeParsingEnabled))
      {
        label.PreferredSize = SizeD.Empty;
      }
      else
      {
        // A fresh SizeD with the same width and height is stored, so later changes to this
        // extension do not reach the label.
        label.PreferredSize = new SizeD(_preferredSize.Width, _preferredSize.Height);
      }

      // When tags are constrained the label keeps whatever tag SimpleLabel starts with, rather
      // than null.
      if (!tagConstrained)
        label.Tag = Tag;
      // The style falls back to the unspecified style instead of null, the same way the layout
      // parameter does.
      label.Style = !styleConstrainted && Style != null ? Style : UnspecifiedLabelStyle.Instance;
      return label;
    }

    private SizeD _preferredSize;
    private bool _preferredSizeSet= false;
  }
}
