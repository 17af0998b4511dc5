using System.IO;
using System.Linq;
using System.Windows.Forms;
using JetBrains.Application.BuildScript.Application;
using JetBrains.Application.Components;
using JetBrains.Application.StdApplicationUI;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Components;
using JetBrains.Application.UI.Options;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.MelbeTra.Feature.Services.CodeCompletion.Settings;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Impl;
using JetBrains.PsiFeatures.UIInteractive.Features.Intellisense.Options;
using JetBrains.Util;
using NUnit.Framework;

namespace JetBrains.PsiFeatures.UIInteractive.Features.Tests
{
  public class AdvancedCompletionOptionsFormTests
  {
    private sealed class UIApplication : IUIApplication, IMainWindow, IWindowBranding
    {
      public IShellLocks ShellLocks { get; } = new ShellLocks();
      public IWin32Window GetPrimaryWindow() => null;
      public string ProductDisplayName => "Product";
      public IProperty<System.Drawing.Icon> WindowIcon { get; } = new Property<System.Drawing.Icon>("WindowIcon");
      public string MakeWindowCaption(string caption) => caption;
    }

    /// <summary>A section whose setting is kept on open and put back on revert.</summary>
    private sealed class Section : IAdvancedCompletionOptionsProvider
    {
      private static readonly Key<string> ourSaved = new Key<string>("Section.Saved");
      public string Value = "on open";
      public string OrderString => "A";
      public void SaveSettings(UserDataHolder dataHolder, OptionsSettingsSmartContext context) => dataHolder.PutData(ourSaved, Value);
      public void RevertSettings(UserDataHolder dataHolder, OptionsSettingsSmartContext context) => Value = dataHolder.GetData(ourSaved);
    }

    private static (Form, Section) Open(Lifetime lifetime)
    {
      var section = new Section();
      var solution = new SolutionElement(FileSystemPath.Parse(Path.Combine(Path.GetTempPath(), "completion.sln")), null, null, null, null);
      SolutionModelEx.AttachComponentContainer(solution, new ComponentContainer(lifetime, "Solution").Register(section));
      var form = new AdvancedCompletionOptionsForm(lifetime, solution, new UIApplication(), new OptionsSettingsSmartContext());
      form.Show();
      section.Value = "edited";
      return (form, section);
    }

    /// <summary>The sections' settings are saved as the form opens: Cancel puts them back, OK keeps the edits.</summary>
    [Test]
    public void CancelRevertsTheSectionsToTheirSettingsOnOpen()
    {
      using var lifetime = new LifetimeDefinition();
      var (form, section) = Open(lifetime.Lifetime);
      using (form)
      {
        ((Button) form.Controls.Find("myCancelButton", true).Single()).PerformClick();
        Assert.That(form.DialogResult, Is.EqualTo(DialogResult.Cancel));
        Assert.That(section.Value, Is.EqualTo("on open"));
      }
      (form, section) = Open(lifetime.Lifetime);
      using (form)
      {
        ((Button) form.Controls.Find("myOkButton", true).Single()).PerformClick();
        Assert.That(form.DialogResult, Is.EqualTo(DialogResult.OK));
        Assert.That(section.Value, Is.EqualTo("edited"));
      }
    }
  }
}
