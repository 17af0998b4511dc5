/*
 * Markup extension that turns an index and a GenericLabelModel into a label model parameter when
 * XAML is read. ProvideValue asks the model for its parameter at Index, and falls back to
 * GenericModelExtension.Absolute when no model is set. Both values can come from the two-argument
 * constructor or from the properties.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System.Windows.Markup;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Support.Annotations;
using zaldaNia.Support.Extensions;
using zaldaNia.jalsaTro.UI.LabelModels;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.UI.Markup
{
  [Obfuscation(StripAfterObfuscation = false, Exclude = true, ApplyToMembers = true)]
  [EditorBrowsable(EditorBrowsableState.Advanced)]
  [SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses", Justification = "Non applicable when using XAML.")]
  public sealed class GenericLabelModelParameterExtension : MarkupExtension
  {
      [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
      public GenericLabelModelParameterExtension()
      {
      }

      public GenericLabelModelParameterExtension(int index, GenericLabelModel model)
      {
          this.index = index;
          this.model = model;
      }

      #region Index
      private int index;

      /// <summary>
      /// Zero is the default, so a writer may leave Index out of the markup, and the reader then
      /// asks for the parameter at index 0.
      /// </summary>
      [DefaultValue(0)]
      public int Index
      {
          get
          {
              return index;
          }
          set
          {
              index = value;
          }
      }
      #endregion

      #region Model
      private GenericLabelModel model;

      public GenericLabelModel Model
      {
          get { return model; }
          set { model = value; }
      }
      #endregion

      #region Implementation

      public override object ProvideValue(IServiceProvider serviceProvider)
      {
          // With no model the index is ignored: Index 3 with Model null still yields Absolute.
          return model == null ? GenericModelExtension.Absolute : model.GetParameterOrDefault(index);
      }
      #endregion
  }
}
