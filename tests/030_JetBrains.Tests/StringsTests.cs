using JetBrains.Application.I18n;
using JetBrains.PsiFeatures.VisualStudio.ReSpeller.Resources;
using NUnit.Framework;

namespace JetBrains.PsiFeatures.VisualStudio.ReSpeller.SpellEngine.Tests
{
  [TestFixture]
  public class StringsTests
  {
    /// <summary>The part's strings take their resources from the culture that the platform sets, and from none (the
    /// error manager) once the culture is gone.</summary>
    [Test]
    public void TheStringsFollowTheCultureThePlatformSets()
    {
      var change = CultureContextComponent.Instance.Change;
      Assert.That(Strings.ResourceManager, Is.SameAs(ErrorJetResourceManager.Instance));

      change.Fire(new CultureContextComponent.CultureChange(new CultureContext()));
      var cultures = Strings.ResourceManager;
      Assert.That(cultures, Is.Not.SameAs(ErrorJetResourceManager.Instance));
      Assert.That(Strings.ResourceManager, Is.SameAs(cultures), "made once for the culture");

      change.Fire(new CultureContextComponent.CultureChange(null));
      Assert.That(Strings.ResourceManager, Is.SameAs(ErrorJetResourceManager.Instance));
    }
  }
}
