// Stand-in for the canvas library's runtime licence (RuntimeLicense), which is not in the repository. It only carries
// the key it was made with; the licence store (Licensing2) refuses every key.
using System.ComponentModel;

namespace zaldaNia.Licensing
{
  internal sealed class RuntimeLicense : License
  {
    private readonly string licenseKey;

    internal RuntimeLicense(string licenseKey)
    {
      this.licenseKey = licenseKey;
    }

    public override string LicenseKey
    {
      get { return licenseKey; }
    }

    // Marks a licence found at design time; the refusing store makes no difference of it.
    internal void a(bool designTime)
    {
    }

    public override void Dispose()
    {
    }
  }
}
