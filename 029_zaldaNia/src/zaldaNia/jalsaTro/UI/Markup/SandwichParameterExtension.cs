using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Markup;
using zaldaNia.jalsaTro.UI.LabelModels;
using zaldaNia.jalsaTro.UI.Markup;
using zaldaNia.jalsaTro.UI.Model;
using HandlePositions = zaldaNia.Canvas.Input.HandlePositions;

namespace zaldaNia.jalsaTro.UI.Markup
{
    /// <summary>
    /// A markup extension that is able to create a <see cref="zaldaNia.jalsaTro.UI.Model.ILabelModelParameter"/>
    /// for a node label with a <see cref="SandwichLabelModel"/> .
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    [System.Reflection.Obfuscation(StripAfterObfuscation=false,Exclude=true,ApplyToMembers=true)]
    public class SandwichParameterExtension: MarkupExtension
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SandwichParameterExtension"/> class.
        /// </summary>
        public SandwichParameterExtension()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SandwichParameterExtension"/> class with the specified
        /// position.
        /// </summary>
        public SandwichParameterExtension(HandlePositions position)
        {
            // The model stays null here, so ProvideValue uses the shared instance.
            this.position = position;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SandwichParameterExtension"/> class with the specified
        /// <paramref name="position"/> and <paramref name="model"/>.
        /// </summary>
        /// <remarks>This is merely a convenience constructor that sets 
        /// the <see cref="Position"/> and <see cref="Model"/> members</remarks>
        public SandwichParameterExtension(HandlePositions position, ILabelModel model)
        {
            this.position = position;
            this.model = model;
        }

    private ILabelModel model;
    /// <summary>
    /// North is the default, matching the DefaultValue on Position, so markup that omits Position
    /// places the label above the node.
    /// </summary>
    private HandlePositions position = HandlePositions.North;

    /// <summary>
    /// Gets or sets the <see cref="SandwichLabelModel"/> that creates the parameter.
    /// If this is not a <see cref="SandwichLabelModel"/>, the shared instance is used, whose
    /// <see cref="SandwichLabelModel.GetNorthParameter"/> and
    /// <see cref="SandwichLabelModel.GetSouthParameter"/> methods provide the parameter.
    /// </summary>
    [DefaultValue(null)]
    public ILabelModel Model
    {
      get { return model; }
      set { model = value; }
    }

    /// <summary>
    /// Gets or sets the <see cref="HandlePositions"/> that specifies the location of the <see cref="Model"/> parameter
    /// when applied to a node label.
    /// </summary>
    [DefaultValue(HandlePositions.North)]
    public HandlePositions Position
    {
      get { return position; }
      set { position = value; }
    }

    /// <summary>
    /// Returns the north parameter for <see cref="HandlePositions.North"/> and the south parameter otherwise.
    /// </summary>
    public override object ProvideValue(IServiceProvider serviceProvider)
    {
      var sandwichModel = model as SandwichLabelModel;
      // Any model other than a SandwichLabelModel, including null, falls back to the shared
      // instance reached through the static South parameter.
      if (sandwichModel == null)
        sandwichModel = (SandwichLabelModel) SandwichLabelModel.South.Model;

      // Only North selects the north parameter; every other HandlePositions value, such as East or
      // West, yields the south parameter.
      return position == HandlePositions.North
                 ? sandwichModel.GetNorthParameter()
                 : sandwichModel.GetSouthParameter();
    }
  }
}
