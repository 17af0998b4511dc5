using System;
using System.Windows;
using System.Windows.Markup;
using zaldaNia.Base;
using zaldaNia.jalsaTro.UI.Drawing;
using zaldaNia.Canvas.Drawing;
using zaldaNia.Canvas.Geometry.Structs;
using System.ComponentModel;
using zaldaNia.Support.Extensions;
using System.Reflection;
using zaldaNia.Canvas.Geometry;
using zaldaNia.jalsaTro.Graph;
using zaldaNia.jalsaTro.UI.Model;
using zaldaNia.jalsaTro.UI.PortLocationModels;
using zaldaNia.jalsaTro.UI.LabelModels;

namespace zaldaNia.jalsaTro.UI.Markup
{
  /// <summary>
  /// Implements a type converter for <see cref="IMarkupProvider"/> values, enabling the XAML processor to write them via
  /// markup extensions.
  /// </summary>
  /// <remarks>
  /// This class is not intended for end user usage.
  /// </remarks>
  public sealed class MarkupExtensionConverter : System.ComponentModel.TypeConverter
  {
    /// <summary>
    /// Determines whether a value can
    /// be converted to a <see cref="MarkupExtension" />.
    /// </summary>
    /// <returns>
    /// <see langword="true"/> if the type converter can convert which it is supported to convert to the <paramref name="destinationType"/>; otherwise, <see langword="false"/>.
    /// </returns>
    /// <param name="context">An <see cref="T:System.ComponentModel.ITypeDescriptorContext"/> that provides a format context.
    ///                 </param><param name="destinationType">A <see cref="T:System.Type"/> that represents the type you want to convert to.
    ///                 </param>
    public override bool CanConvertTo(
      System.ComponentModel.ITypeDescriptorContext context, Type destinationType)
    {
      if (destinationType == typeof(MarkupExtension))
        return true;
      return base.CanConvertTo(context, destinationType);
    }

    /// <summary>
    /// Converts an object to another type, using a specified context and culture information.
    /// </summary>
    /// <returns>
    /// An object that represents the converted <paramref name="value"/>.
    /// </returns>
    /// <param name="context">An <see cref="T:System.ComponentModel.ITypeDescriptorContext"/> that provides a format context.
    ///                 </param><param name="culture">An <see cref="T:System.Globalization.CultureInfo"/> that specifies the culture to use for the conversion.
    ///                 </param><param name="value">The object to convert.
    ///                 </param><param name="destinationType">The type to convert the <paramref name="value"/> to.
    ///                 </param>
    public override object ConvertTo(
      System.ComponentModel.ITypeDescriptorContext context,
      System.Globalization.CultureInfo culture, object value, Type destinationType)
    {
      if (destinationType == typeof(MarkupExtension))
      {
        // Assumes every converted value implements IMarkupProvider; otherwise the cast throws.
        return ((IMarkupProvider)value).aa(context);
      }
      return base.ConvertTo(context, culture, value, destinationType);
    }
  }


  /// <summary>
  /// Markup extension for defining a parameter of the <see cref="AnchoredPortLocationModel"/>
  /// for a given anchor.
  /// </summary>
  [EditorBrowsable(EditorBrowsableState.Advanced), Obfuscation(StripAfterObfuscation = false, Exclude = true, ApplyToMembers = true)]
  public class AnchoredParameterExtension : MarkupExtension
  {
    private PointD anchor;

    /// <summary>
    /// Creates a new instance of this class that doesn't have a default raw value.
    /// </summary>
    public AnchoredParameterExtension()
    {
    }

    /// <summary>
    /// Creates a new instance of this class with the given <see cref="Anchor"/> value.
    /// </summary>
    /// <param name="anchor">A value for the <see cref="Anchor"/>.</param>
    public AnchoredParameterExtension(PointD anchor)
    {
      this.anchor = anchor;
    }

    /// <summary>
    /// Gets or sets the anchor of the parameter. The default is (0,0).
    /// </summary>
    /// <value>The anchor.</value>
    [DefaultValue(typeof(PointD), "0,0")]
    public PointD Anchor
    {
      get { return anchor; }
      set { this.anchor = value; }
    }

    /// <summary>
    /// Creates the parameter for the current <see cref="Anchor"/>.
    /// </summary>
    /// <returns>
    /// The value that should be used.
    /// </returns>
    /// <param name="serviceProvider">An object that can provide services.</param>
    public override object ProvideValue(IServiceProvider serviceProvider)
    {
      // A fixed anchor is captured as a value at parse time.
      return AnchoredPortLocationModel.Instance.CreateParameter(anchor);
    }
  }

  /// <summary>
  /// Markup extension for binding a dynamic <see cref="IPoint"/>
  /// to a parameter of the <see cref="AnchoredPortLocationModel"/>.
  /// </summary>
  [EditorBrowsable(EditorBrowsableState.Advanced), Obfuscation(StripAfterObfuscation = false, Exclude = true, ApplyToMembers = true)]
  public class DynamicAnchoredParameterExtension : MarkupExtension
  {
    private IPoint anchor = ImmutablePoint.Origin;

    /// <summary>
    /// Creates a new instance of this class that doesn't have a default raw value.
    /// </summary>
    public DynamicAnchoredParameterExtension()
    {
    }

    /// <summary>
    /// Creates a new instance of this class with the given <see cref="Anchor"/> value.
    /// </summary>
    public DynamicAnchoredParameterExtension(IPoint anchor)
    {
      this.anchor = anchor;
    }

    /// <summary>
    /// Gets or sets the dynamic anchor of the parameter. The default is the origin.
    /// </summary>
    public IPoint Anchor
    {
      get { return anchor; }
      set { this.anchor = value; }
    }

    /// <summary>
    /// Creates the parameter for the current <see cref="Anchor"/>.
    /// </summary>
    /// <returns>
    /// The value that should be used.
    /// </returns>
    /// <param name="serviceProvider">An object that can provide services.</param>
    public override object ProvideValue(IServiceProvider serviceProvider)
    {
      // The anchor point is passed by reference, so the resulting location can follow later
      // changes of that point.
      return AnchoredPortLocationModel.Instance.CreateLocationParameter(this.anchor);
    }
  }



  /// <summary>
  /// Markup extension for creating a <see cref="CompositeLabelParameter"/>
  /// from an <see cref="ILabelModel"/> and an <see cref="ILabelModelParameter"/>.
  /// </summary>
  [EditorBrowsable(EditorBrowsableState.Advanced), Obfuscation(StripAfterObfuscation = false, Exclude = true, ApplyToMembers = true)]
  public sealed class CompositeLabelModelParameterExtension : MarkupExtension
  {
    private ILabelModelParameter parameter;
    private ILabelModel model;

    /// <summary>
    /// Creates a new instance of this class that doesn't have default values.
    /// </summary>
    public CompositeLabelModelParameterExtension()
    {
    }

    /// <summary>
    /// Creates a new instance of this class with the given parameters.
    /// </summary>
    public CompositeLabelModelParameterExtension(ILabelModelParameter parameter, ILabelModel model)
    {
      this.parameter = parameter;
      this.model = model;
    }

    /// <summary>
    /// Gets or sets the parameter to use.
    /// </summary>
    public ILabelModelParameter Parameter
    {
      get { return parameter; }
      set { this.parameter = value; }
    }

    /// <summary>
    /// The label model to register this parameter object with.
    /// </summary>
    public ILabelModel Model
    {
      get { return model; }
      set { this.model = value; }
    }

    /// <summary>
    /// Creates the parameter for the current <see cref="Model"/> and <see cref="Parameter"/>.
    /// </summary>
    /// <returns>
    /// The value that should be used, or <see langword="null"/> if no model is set.
    /// </returns>
    /// <param name="serviceProvider">An object that can provide services.</param>
    public override object ProvideValue(IServiceProvider serviceProvider)
    {
      // Without a model no parameter is produced; a null Parameter is still passed through when a
      // model is set.
      if (model != null)
      {
        return new CompositeLabelParameter(model, parameter);
      }

      return null;
    }
  }


  /// <summary>
  /// Markup extension for creating a <see cref="DescriptorWrapperLabelParameter"/>
  /// from a <see cref="DescriptorWrapperLabelModel"/> and an <see cref="ILabelModelParameter"/>.
  /// </summary>
  [EditorBrowsable(EditorBrowsableState.Advanced), Obfuscation(StripAfterObfuscation = false, Exclude = true, ApplyToMembers = true)]
  public sealed class DescriptorWrapperLabelModelParameterExtension : MarkupExtension
  {
    private DescriptorWrapperLabelModel model;
    private ILabelModelParameter parameter;

    /// <summary>
    /// Creates a new instance of this class that doesn't have default values.
    /// </summary>
    public DescriptorWrapperLabelModelParameterExtension()
    {
    }

    /// <summary>
    /// Creates a new instance of this class with the given parameters.
    /// </summary>
    public DescriptorWrapperLabelModelParameterExtension(ILabelModelParameter parameter, DescriptorWrapperLabelModel model)
    {
      this.parameter = parameter;
      this.model = model;
    }

    /// <summary>
    /// Gets or sets the parameter to use.
    /// </summary>
    public ILabelModelParameter Parameter
    {
      get { return parameter; }
      set { this.parameter = value; }
    }

    /// <summary>
    /// The label model to register this parameter object with.
    /// </summary>
    public DescriptorWrapperLabelModel Model
    {
      get { return model; }
      set { this.model = value; }
    }

    /// <summary>
    /// Creates the parameter for the current <see cref="Model"/> and <see cref="Parameter"/>.
    /// </summary>
    /// <returns>
    /// The value that should be used, or <see langword="null"/> if no model is set.
    /// </returns>
    /// <param name="serviceProvider">An object that can provide services.</param>
    public override object ProvideValue(IServiceProvider serviceProvider)
    {
      // Returns null when no model is set; Parameter is not checked and may be null.
      if (model != null)
      {
        return new DescriptorWrapperLabelParameter(parameter, model);
      }

      return null;
    }
  }
}
