// Stand-in for the platform's licence dialog's model: the check of the licences held. No licence is held or accepted
// here, so it allows no product: every check against it refuses.
using System.Collections.Generic;
using JetBrains.Application.License2;
using JetBrains.DataFlow;

namespace JetBrains.Application.UI.License.License2
{
  public class LicenseViewModel : ILicenseCheckResult
  {
    public IProperty<IEnumerable<LicensedEntity>> AllowedEntities { get; } =
      new Property<IEnumerable<LicensedEntity>>("LicenseViewModel.AllowedEntities", new LicensedEntity[0], false);
  }
}
