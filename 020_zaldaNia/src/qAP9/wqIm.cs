// Stand-in for the layout library's licence (wqIm), which is not in the repository. It only carries the key it was
// made with; the licence status store (yq8w) refuses every key.
using System.ComponentModel;

namespace qAP9
{
  internal sealed class wqIm : License
  {
    private readonly string licenseKey;

    internal wqIm(string licenseKey)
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
