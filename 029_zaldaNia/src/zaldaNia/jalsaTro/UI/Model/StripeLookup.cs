/*
 * Gives any table stripe its default customizations: its own style, a position handle from the
 * default service registry's factory, decorators that change nothing, and a
 * DefaultStripeInputVisualizationHelper. Every other type is handed to lastLookup.
 */
using System;
using zaldaNia.Support;
using zaldaNia.jalsaTro.UI.Drawing;

namespace zaldaNia.jalsaTro.UI.Model {
    public class StripeLookup : ItemModel<IStripe> {
        public StripeLookup() { }
        public StripeLookup(IStripe stripe) : base(stripe) { }

        #region Overrides of ItemModel<IStripe>

        /// <inheritdoc />
        protected override object Lookup(IStripe stripe, Type type, ILookupSource nextLookup, ILookupSource lastLookup) {
            if (type == typeof(INodeStyle)) {
                // Returned as is, even when null, so a stripe without a style does not fall
                // through to lastLookup.
                return stripe.Style;
            }
            if (type == typeof(zaldaNia.Canvas.Input.IPositionHandle)) {
                // The factory is fetched from the default registry on every request and applied to
                // this stripe.
                return ServiceRegistry.GetDefault().GetStripePositionHandleFactory().Invoke(stripe);
            }
            if (type == typeof(IStripeDecorators)) {
                return new PassThroughDecorators();
            }
            if (type == typeof(ITableVisualProvider)) {
                return new DefaultStripeInputVisualizationHelper(stripe);
            }
            return lastLookup.Lookup(type);
        }

        #endregion

        /// <summary>
        /// Each method returns its first argument unchanged and ignores the stripe or label.
        /// Decorating therefore keeps tags, styles and label parameters as they were.
        /// </summary>
        private sealed class PassThroughDecorators : IStripeDecorators {
            public object DecorateStripeTag(object value, IStripe stripe) {
                return value;
            }
            public INodeStyle DecorateStripeStyle(INodeStyle style, IStripe stripe) {
                return style;
            }
            public ILabelModelParameter DecorateLabelParameter(ILabelModelParameter parameter, ILabel label) {
                return parameter;
            }
            public ILabelStyle DecorateLabelStyle(ILabelStyle style, ILabel label) {
                return style;
            }
            public object DecorateLabelTag(object value, ILabel label) {
                return value;
            }
        }
    }
}
