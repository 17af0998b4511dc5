/*
 * Checks that creating ControlListenerRegistrator by reflection, as the shell's container does,
 * makes ControlListenerFactory return a ComboBoxListener for a ComboBox and null for a TextBox.
 */
using System;
using System.Windows.Forms;
using JetBrains.UI.Validation;
using NUnit.Framework;

namespace JetBrains.PsiFeatures.UIInteractive.Features.Tests
{
  public class ControlListenerRegistratorTests
  {
    [Test]
    public void OnceCreatedTheValidationFollowsComboBoxesOnly()
    {
      // The shell's container creates the component by its type, as here.
      var type = typeof(JetBrains.PsiFeatures.UIInteractive.Features.Caches.MelbeTraCachesInvalidator).Assembly
        .GetType("JetBrains.PsiFeatures.UIInteractive.Features.I18n.UI.ControlListenerRegistrator");
      // The constructor gets the single argument true; the instance is not kept, and the factory
      // is used directly afterwards.
      Activator.CreateInstance(type, true);

      // Both controls are disposed when the block ends; only the listener's ComboBox reference is
      // compared.
      using (var comboBox = new ComboBox())
      using (var textBox = new TextBox())
      {
        Assert.That(((ComboBoxListener) ControlListenerFactory.CreateListener(comboBox)).ComboBox, Is.SameAs(comboBox));
        Assert.That(ControlListenerFactory.CreateListener(textBox), Is.Null);
      }
    }
  }
}
