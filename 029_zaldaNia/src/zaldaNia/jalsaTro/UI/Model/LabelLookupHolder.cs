using System;
using zaldaNia.Support;
using zaldaNia.Canvas.Drawing;
using zaldaNia.Canvas.Model;
using zaldaNia.Canvas.Input;
using zaldaNia.jalsaTro.UI.Drawing;

namespace zaldaNia.jalsaTro.UI.Model
{
    /// <summary>
    /// Provides the lookup results for a label.
    /// </summary>
    public class LabelLookupHolder : ItemModel<ILabel>
    {
        public LabelLookupHolder() : this(null) { }
        public LabelLookupHolder(ILabel label)
            : base(label)
        {
        }

        /// <summary>
        /// Gets or sets the label of the canvas object this attribute belongs to 
        /// and provides additional information.
        /// </summary>
        public ILabel Label
        {
            get { return item; }
            set { Item = value; }
        }

        /// <summary>
        /// Create a per item lookup that helps to find out interface implementations registered by certain labels or their styles
        /// </summary>
        /// <param name="label">The label that is showing that it needs an interface implementation</param>
        /// <param name="type">The requested type</param>
        /// <param name="nextLookup">The next lookup to the one registered holding this implementation if not existant</param>
        /// <param name="lastLookup">The last lookup to ask if the complete chain can not handle the request</param>
        /// <returns>The implementation found, or the result of the last lookup.</returns>
        protected override object Lookup(ILabel label, Type type, ILookupSource nextLookup, ILookupSource lastLookup)
        {
            // The style request is answered directly, before the style's own context is asked, so
            // the style cannot replace itself.
            if (type == typeof(ILabelStyle)) {
                return label.Style;
            }
            ILabelStyle style = label.Style;
            if (style != null) {
                // The style's renderer context comes first, so it can override every default
                // below.
                ILookupSource context = style.Renderer.GetContext(label, style);
                object fromStyle = context.Lookup(type);
                if (fromStyle != null) {
                    return fromStyle;
                }
            }
            // A request for CanvasItemModel is answered with a selection paintable for the label's
            // layout.
            if (type == typeof(CanvasItemModel)) {
                return new OrientedRectangleSelectionPaintable(label.Layout);
            }
            if (type == typeof(FocusPaintableKey)) {
                return new OrientedRectangleFocusPaintable(label.Layout);
            }
            if (type == typeof(HighlightPaintableKey)) {
                return new OrientedRectangleHighlightPaintable(label.Layout);
            }
            if (type == typeof(IStateAccessor)) {
                return LabelDefaults2.StateAccessor;
            }
            if (type == typeof(IHitTestable)) {
                // If the style is null, this dereference throws; a label reaching here needs a
                // style.
                return style.Renderer.GetHitTestable(label, style);
            }
            if (type == typeof(ILabelModel)) {
                return label.LabelModelParameter.Model;
            }
            if (type == typeof(ILabelModelParameter)) {
                return label.LabelModelParameter;
            }
            if (type == typeof(ILabelModelParameterProvider)) {
                // The parameter provider and the parameter factory are both taken from the label
                // model's own lookup, so the answer depends on the current model parameter.
                return label.LabelModelParameter.Model.Lookup(type);
            }
            if (type == typeof(ILabelParameterFactory)) {
                return label.LabelModelParameter.Model.Lookup(type);
            }
            // Anything not handled above is passed to the end of the chain.
            return lastLookup.Lookup(type);
        }
    }
}
