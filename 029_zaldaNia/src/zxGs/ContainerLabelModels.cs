using System;
using System.ComponentModel;
using System.Reflection;
using System.Collections.Generic;
using System.Windows.Markup;
using zaldaNia.Graph.Styles;
using zaldaNia.Graph;
using zaldaNia.Graph.LabelModels;
using zaldaNia.Markup.Common;
using zxGs;

namespace zxGs
{   
    /// <summary>
    /// Records the group model and whether the label sits on the tab or inside the node.
    /// </summary>
    internal class GroupNodeLabelModelParameter : Tx8L, ICloneable, YxLp
    {
        private Rxs3 _model;
        private bool _placeOnTab;

        internal GroupNodeLabelModelParameter(GroupNodeLabelModel m, bool placeOnTab)
        {
            this.D0L6 = m;
            this.PlaceOnTab = placeOnTab;
        }

        public Rxs3 D0L6
        {
            get { return _model; }
            private set { _model = value; }
        }

        /// <summary>
        /// Any label owned by a node is accepted, whatever that node's style is.
        /// </summary>
        public bool S0L2(sxyv label) { return label.Owner is INode; }

        /// <summary>
        /// Returns this same instance, so a clone shares PlaceOnTab with its source.
        /// </summary>
        public object Clone() { return this; }

        internal bool PlaceOnTab
        {
            get { return _placeOnTab; }
            set { this._placeOnTab = value; }
        }

        bool YxLp.B0yf(exai context, object value) { return true; }

        MarkupExtension YxLp.d0yd(exai context, object value)
        {
            // Round-trips through an extension carrying the same model and tab flag.
            return new GroupNodeLabelModelParameterExtension(D0L6, PlaceOnTab);
        }
    }
}
namespace zaldaNia.Graph.LabelModels
{
    /// <summary>
    /// Label model that supports placing a label on a <see cref="T:zaldaNia.Graph.Styles.GroupNodeStyle" />.
    /// </summary>
    /// <seealso cref="T:zaldaNia.Markup.Common.GroupNodeLabelModelParameterExtension" />
    [Obfuscation(ApplyToMembers = false, StripAfterObfuscation = false, Exclude = true)]
    [zaldaNia.GraphML.GraphML(Name = "GroupNodeLabelModel")]
    public class GroupNodeLabelModel : Rxs3, VxaX, exsx
    {
        /// <summary>
        /// Creates a new model instance and sets <see cref="P:zaldaNia.Graph.LabelModels.GroupNodeLabelModel.ConsiderTabInset" /> to <see langword="true" />.
        /// </summary>
        public GroupNodeLabelModel()
        {
            // Must match the DefaultValue(true) on ConsiderTabInset.
            this.ConsiderTabInset = true;
        }

        /// <summary>
        /// Gets or sets whether the tab inset should be considered
        /// during the placement of the label.
        /// </summary>
        [DefaultValue(true)]
        [zaldaNia.GraphML.GraphML(Name = "ConsiderTabInset")]
        [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public bool ConsiderTabInset { get; set; }

        public qxot R0LH(sxyv label, Tx8L parameter)
        {
            INode owner = label.Owner as INode;
            // Labels whose owner is not a node get m3lT.t3rg.
            if (owner == null) return m3lT.t3rg;
            GroupNodeStyle style = GetGroupNodeStyle(owner);
            if (style == null)
            {
                // Without a group node style, the label takes the owner's whole layout.
                return new m3lT(owner.Layout);
            }
            else
            {
                // Both casts throw InvalidCastException, for a foreign parameter or a renderer
                // that is not mggU. They are reached only when a group style is found.
                GroupNodeLabelModelParameter modelParameter = (GroupNodeLabelModelParameter)parameter;
                return ((mggU)style.Renderer).ygSx(style, label, modelParameter, this.ConsiderTabInset);
            }
        }

        /// <summary>
        /// Creates a parameter that places the label on the tab.
        /// </summary>
        /// <returns>
        /// the canonical label parameter
        /// </returns>
        [Fxfb]
        public Tx8L V0LJ()
        {
            return new GroupNodeLabelModelParameter(this, true);
        }

        /// <summary>
        /// Creates a parameter that does not place the label on the tab.
        /// </summary>
        /// <returns>
        /// the label parameter
        /// </returns>
        [Fxfb]
        public Tx8L CreateInteriorParameter()
        {
            return new GroupNodeLabelModelParameter(this, false);
        }

        public VxaX GetContext(sxyv label, Tx8L parameter)
        {
            return hx8r.ix82;
        }

        public object Lookup(Type type)
        {
            // Only these three types are answered. A lookup for this model's own type returns
            // null.
            if (type == typeof(exsx)) return this;
            if (type == typeof(Sxs8)) return WgQK.QgQ8;
            if (type == typeof(CgQa)) return tgCW.ggCc;
            return null;
        }

        public IEnumerable<Tx8L> x0LA(sxyv label, Rxs3 model)
        {
            // Throws InvalidCastException if model is not a GroupNodeLabelModel. The candidates
            // come from the passed model, tab placement first and interior second.
            GroupNodeLabelModel glm = (GroupNodeLabelModel)model;
            return new Tx8L[]{
                glm.V0LJ(),
                glm.CreateInteriorParameter()
		    };
        }

        /// <summary>
        /// Gets the group node style of the given node.
        /// </summary>
        /// <param name="node">node associated with the label to place.</param>
        private static GroupNodeStyle GetGroupNodeStyle(INode node)
        {
            // The node's own style is checked first; otherwise the node is asked to look one up.
            GroupNodeStyle styleInstance = node.Style as GroupNodeStyle;
            if (styleInstance != null) return styleInstance;
            return PxaH.TxaJ<GroupNodeStyle>(node);
        }
    }
}
namespace zaldaNia.Markup.Common
{
    /// <summary>
    /// the <see cref="T:System.Windows.Markup.MarkupExtension" /> used to
    /// creation <see cref="T:zxGs.Tx8L" /> instances for the <see cref="T:zaldaNia.Graph.LabelModels.GroupNodeLabelModel" />
    /// </summary>
    [Obfuscation(ApplyToMembers = false, StripAfterObfuscation = false, Exclude = true)]
    [MarkupExtensionReturnType(typeof(Tx8L))]
    [zaldaNia.GraphML.GraphML(Name = "GroupNodeLabelModelParameter")]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    public class GroupNodeLabelModelParameterExtension : System.Windows.Markup.MarkupExtension
    {
        private Rxs3 _model;
        private bool _placeOnTab;

        /// <summary>
        /// Creates a new <see cref="T:zaldaNia.Markup.Common.GroupNodeLabelModelParameterExtension" /> instance with default settings. <see cref="P:zaldaNia.Markup.Common.GroupNodeLabelModelParameterExtension.PlaceOnTab" />
        /// is initially set to <see langword="true" /> and <see cref="P:zaldaNia.Markup.Common.GroupNodeLabelModelParameterExtension.Model" />
        /// defaults to <see langword="null" />.
        /// </summary>
        public GroupNodeLabelModelParameterExtension() : this(null, true) { }

        /// <summary>
        /// Creates a new <see cref="T:zaldaNia.Markup.Common.GroupNodeLabelModelParameterExtension" /> instance.
        /// </summary>
        /// <param name="model">model to use</param>
        /// <param name="placeOnTab">placement flag</param>
        public GroupNodeLabelModelParameterExtension(Rxs3 model, bool placeOnTab)
        {
            this.Model = model;
            this.PlaceOnTab = placeOnTab;
        }

        /// <summary>
        /// Gets or Sets the label model instances to use when instantiating the parameter instance provided to this markup extension.
        /// </summary>
        /// <value>
        /// the inner label model instance.
        /// </value>
        [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        [zaldaNia.GraphML.GraphML(Name = "Model")]
        [DefaultValue(null)]
        public Rxs3 Model
        {
            get { return _model; }
            set { _model = value; }
        }

        /// <summary>
        /// Gets or Sets whether the label is placed on the tab.
        /// </summary>
        /// <value>
        /// placement indicator.
        /// </value>
        [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        [zaldaNia.GraphML.GraphML(Name = "PlaceOnTab")]
        [DefaultValue(true)]
        public bool PlaceOnTab
        {
            get { return _placeOnTab; }
            set { _placeOnTab = value; }
        }

        /// <summary>
        /// Returns an object that is set
        /// as the value of the target property for this markup extension.
        /// </summary>
        /// <param name="provider">Object that can provide services for the markup extension.</param>
        /// <returns>
        /// The object value to set on the property where the extension is applied.
        /// </returns>
        public override object ProvideValue(IServiceProvider provider)
        {
            GroupNodeLabelModel model = this.Model as GroupNodeLabelModel;
            // A null Model, or a model of another type, is replaced by a fresh GroupNodeLabelModel
            // with ConsiderTabInset set to true. Settings of the discarded model are not carried
            // over.
            if (model == null)
                model = new GroupNodeLabelModel();

            return PlaceOnTab ? model.V0LJ() : model.CreateInteriorParameter();
        }
    }
}
