using JetBrains.Application.UI.Controls.JetPopupMenu.Detail;
using JetBrains.Lifetimes;
using JetBrains.PsiFeatures.UIInteractive.Core.Controls;
using JetBrains.Rider.Model.UIAutomation;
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

    [Test]
    public void ATextBoxIsShownAsATranslatingCompletionEdit()
    {
      var converter = new FakeModelConverter();
      var textBox = new BeTextBox();

      Assert.That(((TranslateCompletionEditModel) converter.Convert(textBox, typeof(object), null, null)).Model, Is.SameAs(textBox));
      Assert.That(converter.Convert("text", typeof(object), null, null), Is.Null);
    }
  }
}
