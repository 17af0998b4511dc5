/*
 * Checks that disposing CompletionPickerSettings cuts off TranslateCompletionItem's handlers. A
 * handler advised for the eternal lifetime counts one call before Dispose and none after it, so
 * the count ends at 1.
 */
using JetBrains.Application.UI.Controls.JetPopupMenu.Detail;
using JetBrains.Lifetimes;
using JetBrains.PsiFeatures.UIInteractive.Core.Controls;
using JetBrains.Util;
using NUnit.Framework;

namespace JetBrains.PsiFeatures.UIInteractive.Core.Tests
{
  public class ControlsTests
  {
    [Test]
    public void DisposedPickerSettingsReachNoHandler()
    {
      var settings = new CompletionPickerSettings();
      var translated = 0;
      settings.TranslateCompletionItem.Advise(Lifetime.Eternal, args => translated++);
      settings.TranslateCompletionItem.Fire(new InOutEventArgs<JetPopupMenuItem, string>(null));

      settings.Dispose();
      settings.TranslateCompletionItem.Fire(new InOutEventArgs<JetPopupMenuItem, string>(null));

      Assert.That(translated, Is.EqualTo(1));
    }
  }
}
