namespace zaldaNia.jalsaTro.UI.Model
{
    /// <summary>
    /// This class describes the properties of a layout subregion together with
    /// the geometry stripe that describe its boundaries.
    /// </summary>
    public sealed class LabelStripeBinding
    {
        /// <summary>
        /// The stripe is required to be non-null by the annotation, but the constructor does not
        /// check it.
        /// </summary>
        private readonly IStripe stripe;
        private readonly StripeHitParts subregion;
        
        public LabelStripeBinding(
            StripeHitParts subregion, 
            [zaldaNia.Support.Annotations.NotNull] IStripe stripe)
        {
            this.subregion = subregion;
            this.stripe = stripe;
        }

        public StripeHitParts Subregion
        {
            get { return subregion; }
        }

        [zaldaNia.Support.Annotations.NotNull]
        public IStripe Stripe
        {
            get { return stripe; }
        }
    }
}
