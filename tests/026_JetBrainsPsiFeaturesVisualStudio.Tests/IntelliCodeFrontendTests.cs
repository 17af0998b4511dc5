using System.ComponentModel.Design;
using System.IO;
using System.Linq;
using JetBrains.Application.Catalogs;
using JetBrains.Application.Components;
using JetBrains.Application.Environment.RunsProducts;
using JetBrains.Application.Threading;
using JetBrains.Lifetimes;
using JetBrains.Platform.VisualStudio.SinceVs10.TextControl;
using JetBrains.Platform.VisualStudio.SinceVs10.TextControl.TextControlComponents;
using JetBrains.PsiFeatures.VisualStudio.SinceVs16.TextControl.Intellisense;
using JetBrains.TextControl.Transport;
using JetBrains.Util;
using JetBrains.Util.Logging;
using JetBrains.VsIntegration.Interop.Declarations;
using Microsoft.VisualStudio.Text.Editor;
using Microsoft.VisualStudio.Utilities;
using Moq;
using NUnit.Framework;

namespace JetBrains.PsiFeatures.VisualStudio.SinceVs16.Tests
{
  [TestFixture]
  public class IntelliCodeFrontendTests
  {
    /// <summary>The IntelliCode frontend, a component of each text control as the IDE makes it, leaves Tab to Visual
    /// Studio while its gray text is shown (Right Arrow instead where the editor commits on it), and intercepts both
    /// once the gray text is gone.</summary>
    [Test]
    public void TheKeyThatCommitsVisualStudiosGrayTextIsLeftToVisualStudioWhileItIsShown()
    {
      using var lifetime = new LifetimeDefinition();
      var values = new System.Collections.Generic.Dictionary<string, bool>
      {
        ["IntelliCodeGrayTextEnabledOption"] = true, ["IntelliCodeGrayTextDisplayedOption"] = true,
        ["IntelliCodeCommitOnRightArrowOption"] = false,
      };
      var options = new Mock<IEditorOptions>();
      options.Setup(o => o.IsOptionDefined(It.IsAny<EditorOptionKey<bool>>(), false))
        .Returns((EditorOptionKey<bool> key, bool _) => values.ContainsKey(key.Name));
      options.Setup(o => o.GetOptionValue(It.IsAny<EditorOptionKey<bool>>()))
        .Returns((EditorOptionKey<bool> key) => values[key.Name]);
      void SetOption(string name, bool value)
      {
        values[name] = value;
        options.Raise(o => o.OptionChanged += null, new EditorOptionChangedEventArgs(name));
      }
      var view = new Mock<IWpfTextView>();
      view.Setup(v => v.Properties).Returns(new PropertyCollection());
      view.Setup(v => v.Options).Returns(options.Object);
      var folder = Path.Combine(Path.GetTempPath(), "026-intellicode-" + Path.GetRandomFileName());
      Directory.CreateDirectory(folder);
      lifetime.Lifetime.OnTermination(() => Directory.Delete(folder, true));
      var assembly = typeof(VsIntellisenseHostSinceVs16).Assembly.Location;
      File.Copy(assembly, Path.Combine(folder, Path.GetFileName(assembly)));
      var catalog = ComponentCatalog.Create(FileSystemPath.Parse(folder), null, typeof(IVisualStudio2019EditingZone));
      var textControl = new ComponentContainer(lifetime.Lifetime, "TextControl")
        .RegisterCatalog<VsTextControlComponentAttribute>(new ShellPartCatalogSet(catalog))
        .Register(new VsTextControlDevTenEnvoy(view.Object)).Register(new TransportTextControl()).Register(new ShellThreading())
        .Register(new ProductConfigurations()).Register(Logger.GetLogger("TextControl"));
      textControl.Compose();
      var frontend = textControl.GetComponents<IVsTextControlCommandInterceptionProhibited>().Single();
      var tab = new CommandID(VsKnownCommands.VsStd2KCmdGuid, (int) VsKnownCommands.VSStd2KCmdID.TAB);
      var right = new CommandID(VsKnownCommands.VsStd2KCmdGuid, (int) VsKnownCommands.VSStd2KCmdID.RIGHT);
      var typeChar = new CommandID(VsKnownCommands.VsStd2KCmdGuid, 1);

      Assert.That(frontend.DoNotIntercept(tab), Is.True);
      Assert.That(frontend.DoNotIntercept(right), Is.False);
      Assert.That(frontend.DoNotIntercept(typeChar), Is.False);
      SetOption("IntelliCodeCommitOnRightArrowOption", true);
      Assert.That(frontend.DoNotIntercept(right), Is.True);
      Assert.That(frontend.DoNotIntercept(tab), Is.False);
      SetOption("IntelliCodeGrayTextDisplayedOption", false);
      Assert.That(frontend.DoNotIntercept(right), Is.False);
    }
  }
}
