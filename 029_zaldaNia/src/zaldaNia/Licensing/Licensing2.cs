// Stand-in for the canvas library's licence store (Licensing2), which is not in the repository. It always refuses:
// licences can be validated, but every licence it is asked about, whatever its key, has the refused status.
namespace zaldaNia
{
  internal static class Licensing2
  {
    internal enum LicenseStatus
    {
      a,
      b
    }

    internal sealed class LicenseInfo
    {
      private readonly string key;

      internal LicenseInfo(string key)
      {
        this.key = key;
      }

      // The notice shown over the canvas: none.
      internal string a()
      {
        return string.Empty;
      }

      // The status: always refused.
      internal LicenseStatus b()
      {
        return LicenseStatus.a;
      }

      // The product version named in the licence: none.
      internal string c()
      {
        return string.Empty;
      }
    }

    // Whether licences can be validated here.
    internal static bool a()
    {
      return true;
    }

    // The information of the licence with the given key: refused, whatever the key.
    internal static LicenseInfo c(string licenseKey)
    {
      return new LicenseInfo(licenseKey);
    }
  }
}
