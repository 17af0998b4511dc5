using System.Windows.Forms;
using JetBrains.Application.Components;
using JetBrains.Application.Settings;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Components;
using JetBrains.Lifetimes;
using JetBrains.Psi.Features.UI.Shell;
using NUnit.Framework;

namespace JetBrains.Psi.Features.UI.Tests
{
  public class QuickSearchBoxTests
  {
    private sealed class UIApplication : IUIApplication
    {
      public IShellLocks ShellLocks { get; } = new ShellLocks();
    }

    [Test]
    public void TheSearchBoxShowsWhileItHasTextAndKeepsItsFilterInTheSettings()
    {
      var lifetime = new LifetimeDefinition();
      var settings = new SettingsStore();
      settings.BindToContextTransient(ContextRange.ApplicationWide).SetValue((QuickSearchBoxSettings s) => s.FilterChecked, true);
      JetBrains.MelbeTra.Resources.Shell.Shell.Start(new ComponentContainer(lifetime.Lifetime, "Shell").Register(settings));
      using (var form = new Form())
      {
        // A tree browser's panel puts the box above its tree; the box takes its filter's state from the settings.
        var box = new QuickSearchBox(new UIApplication());
        form.Controls.Add(box);
        form.Show();
        Assert.That(box.FilterChecked, Is.True);
        box.FilterChecked = false;
        Assert.That(settings.BindToContextTransient(ContextRange.ApplicationWide).GetValue((QuickSearchBoxSettings s) => s.FilterChecked), Is.False);

        // Keys typed in the tree go to the box, which shows while it has text.
        box.Process('a');
        box.Process('b');
        Assert.That((box.SearchText, box.Visible), Is.EqualTo(("ab", true)));
        box.ProcessBackspace();
        Assert.That(box.SearchText, Is.EqualTo("a"));
        box.ProcessPaste("  items \n");
        Assert.That(box.SearchText, Is.EqualTo("items"));
        box.Clear();
        Assert.That((box.SearchText, box.Visible), Is.EqualTo(("", false)));
        box.ProcessBackspace();
        Assert.That(box.SearchText, Is.Empty);
      }
      lifetime.Terminate();
    }
  }
}
