// Stand-in for the platform's licensing: the outcome of checking the licences held, as the products that they allow.
using System.Collections.Generic;
using JetBrains.DataFlow;

namespace JetBrains.Application.License2
{
  public interface ILicenseCheckResult
  {
    IProperty<IEnumerable<LicensedEntity>> AllowedEntities { get; }
  }
}
