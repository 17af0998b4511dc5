// Stand-in for the coverage tool's licensed product, as each of its hosts (Visual Studio, the standalone runner) names
// it: its product id comes from the installed package that holds the host's assembly. No licence is held or granted.
using System;
using System.Security.Cryptography;
using System.Text;
using JetBrains.Application.Environment;
using JetBrains.Application.License2;

namespace JetBrains.dotCover.Shared.License
{
  public abstract class DotCoverLicensedEntity : LicensedEntity
  {
    /// <summary>The flag is carried only.</summary>
    protected DotCoverLicensedEntity(bool isStandalone)
    {
    }

    /// <summary>The product id of the package, made from the package's id; null without a package.</summary>
    protected static string CreateProductGuid(ApplicationPackage package)
    {
      if (package == null)
        return null;
      using var md5 = MD5.Create();
      return new Guid(md5.ComputeHash(Encoding.UTF8.GetBytes(package.Id))).ToString();
    }
  }
}
