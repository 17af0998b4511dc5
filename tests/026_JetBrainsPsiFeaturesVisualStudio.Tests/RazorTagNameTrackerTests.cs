/*
 * Builds a solution container from the assemblies of the Visual Studio 2019 and 2012-2017 Razor
 * tag name trackers. It checks that asking for the tracker base type yields exactly one component,
 * the 2019 one. Every other component the container is given is registered by hand.
 */
using System.IO;
using System.Linq;
using JetBrains.Application.changes;
using JetBrains.Application.Catalogs;
using JetBrains.Application.CommandProcessing;
using JetBrains.Application.Components;
using JetBrains.Application.Settings;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Actions.ActionManager;
using JetBrains.DocumentManagers;
using JetBrains.Lifetimes;
using JetBrains.MelbeTra.Feature.Services.Lookup;
using JetBrains.MelbeTra.Feature.Services.Razor.TypingAssist;
using JetBrains.MelbeTra.Feature.Services.TypingAssist;
using JetBrains.MelbeTra.Psi.CachingLexers;
using JetBrains.MelbeTra.Psi.Files;
using JetBrains.MelbeTra.Psi.Razor;
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Model2.Transaction;
using JetBrains.PsiFeatures.VisualStudio.SinceVs11.TypingAssist.Razor;
using JetBrains.PsiFeatures.VisualStudio.SinceVs16.TypingAssist.Razor;
using JetBrains.TextControl;
using JetBrains.Util;
using Moq;
using NUnit.Framework;

namespace JetBrains.PsiFeatures.VisualStudio.SinceVs16.Tests
{
  /// <summary>Visual Studio 2019 editing Razor.</summary>
  public interface IVisualStudio2019RazorZone : IVisualStudio2019EditingZone, IRequire<ILanguageRazorZone>
  {
  }

  [TestFixture]
  public class RazorTagNameTrackerTests
  {
    /// <summary>A solution's container, as the IDE in Visual Studio 2019 makes it, makes this part's Razor tag name tracker
    /// in place of the one of Visual Studio 2012-2017, which it hides.</summary>
    [Test]
    public void TheTrackerOfVisualStudio2019TakesThePlaceOfTheOlderOne()
    {
      using var lifetime = new LifetimeDefinition();
      var folder = Path.Combine(Path.GetTempPath(), "026-solution-" + Path.GetRandomFileName());
      Directory.CreateDirectory(folder);
      lifetime.Lifetime.OnTermination(() => Directory.Delete(folder, true));
      // Both trackers' assemblies are copied so that both are in the catalog. The check below only
      // means something if the older tracker could have been made as well.
      foreach (var type in new[] {typeof(RazorChangedTagNameTrackerVs16), typeof(RazorChangedTagNameTrackerVs11)})
        File.Copy(type.Assembly.Location, Path.Combine(folder, Path.GetFileName(type.Assembly.Location)));
      var catalog = ComponentCatalog.Create(FileSystemPath.Parse(folder), null, typeof(IVisualStudio2019RazorZone));
      // One change manager is shared: it is registered itself and also given to the document
      // manager.
      var changes = new ChangeManager();
      var solution = new ComponentContainer(lifetime.Lifetime, "Solution").RegisterCatalog<SolutionComponentAttribute>(new ShellPartCatalogSet(catalog))
        .Register(Mock.Of<ISolution>()).Register(new SettingsStore()).Register(new CachingLexerService()).Register(Mock.Of<ICommandProcessor>())
        .Register(new TextControlTypingHandlers()).Register(Mock.Of<ITextControlManager>()).Register(new ShellLocks())
        .Register(Mock.Of<IActionManager>()).Register(Mock.Of<IEnsureWritableHandler>()).Register(new DocumentManager(changes))
        .Register(Mock.Of<ILookupWindowManager>()).Register(Mock.Of<IPsiFiles>()).Register(changes).Register(Mock.Of<ITypingAssistManager>());

      // Single() throws if the container made both trackers, so this fails unless the 2019 tracker
      // is the only one.
      Assert.That(solution.GetComponents<RazorChangedTagNameTracker>().Single(), Is.InstanceOf<RazorChangedTagNameTrackerVs16>());
    }
  }
}
