using System.Collections.Generic;
using System.ComponentModel;
using zaldaNia.Support.Annotations;

namespace zaldaNia.jalsaTro.UI.Model
{
  /// <summary>
  /// A stripe that groups child stripes.
  /// </summary>
  public interface IStripeGroup : IStripe
  {
    /// <summary>
    /// Gets the parental stripe of this stripe.
    /// </summary>
    /// <value>The parental stripe of this stripe.</value>
    [CanBeNull]
    IStripeGroup Owner { get;}

    /// <summary>
    /// Gets the child stripes of this stripe.
    /// </summary>
    /// <value>The child stripes of this stripe.</value>
    [NotNull]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    IEnumerable<IStripeGroup> Columns { get;}
  }
}
