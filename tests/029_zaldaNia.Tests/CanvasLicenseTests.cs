using System.ComponentModel;
using NUnit.Framework;
using zaldaNia.Licensing;

namespace zaldaNia.Tests
{
  /// <summary>
  /// The canvas checks its licence through its licence provider when its content host is made (the controls are WPF,
  /// which Mono does not run, so the provider is asked here as the licence manager asks it at run time): no key is saved
  /// and no licence file or resource is found, so it refuses.
  /// </summary>
  public class CanvasLicenseTests
  {
    [Test]
    public void TheCanvasLicenceProviderRefusesAtRunTime()
    {
      var provider = new CanvasLicenseProvider();
      LicenseContext runtime = LicenseManager.CurrentContext;

      Assert.That(runtime.UsageMode, Is.EqualTo(LicenseUsageMode.Runtime));
      Assert.That(provider.GetLicense(runtime, typeof(CanvasLicenseTests), this, false), Is.Null);
      Assert.Throws<LicenseException>(() => provider.GetLicense(runtime, typeof(CanvasLicenseTests), this, true));
    }
  }
}
