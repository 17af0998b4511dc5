/*
 * Builds the Visual Studio 2019 quick info component in a solution container and hands it Visual
 * Studio's quick info items for CSharp. The wrapped container of classified text must be removed,
 * and the stacked container holding a plain string must be kept.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.Application.Catalogs;
using JetBrains.Application.Components;
using JetBrains.Application.Settings;
using JetBrains.Application.Threading;
using JetBrains.Lifetimes;
using JetBrains.MelbeTra.Feature.Services;
using JetBrains.ProjectModel;
using JetBrains.PsiFeatures.VisualStudio.SinceVs10.TextControl.Intellisense;
using JetBrains.PsiFeatures.VisualStudio.SinceVs16.TextControl.Intellisense;
using JetBrains.TextControl.DocumentMarkup;
using JetBrains.Util;
using JetBrains.Util.Logging;
using Microsoft.VisualStudio.Text.Adornments;
using Moq;
using NUnit.Framework;

namespace JetBrains.PsiFeatures.VisualStudio.SinceVs16.Tests
{
  /// <summary>Visual Studio 2019 with the product's code editing.</summary>
  public interface IVisualStudio2019EditingZone : IVisualStudio2019Zone, IRequire<ICodeEditingZone>
  {
  }

  [TestFixture]
  public class QuickInfoTests
  {
    /// <summary>The solution's quick info component, as the IDE in Visual Studio 2019 makes it: of Visual Studio's quick
    /// info items, its quick info (a container of classified text) gives way to the product's; a container of plain
    /// strings is a squiggle's tip and stays.</summary>
    [Test]
    public void VisualStudiosQuickInfoGivesWayButItsSquiggleTipsStay()
    {
      using var lifetime = new LifetimeDefinition();
      var folder = Path.Combine(Path.GetTempPath(), "026-solution-" + Path.GetRandomFileName());
      Directory.CreateDirectory(folder);
      lifetime.Lifetime.OnTermination(() => Directory.Delete(folder, true));
      // Only this assembly goes into the folder, so the catalog finds the component there. The
      // other components are registered by hand below.
      File.Copy(typeof(VsQuickInfoComponentSinceVs16).Assembly.Location, Path.Combine(folder, Path.GetFileName(typeof(VsQuickInfoComponentSinceVs16).Assembly.Location)));
      var catalog = ComponentCatalog.Create(FileSystemPath.Parse(folder), null, typeof(IVisualStudio2019EditingZone));
      var solution = new ComponentContainer(lifetime.Lifetime, "Solution").RegisterCatalog<SolutionComponentAttribute>(new ShellPartCatalogSet(catalog))
        .Register(new SettingsStore()).Register(Mock.Of<IDocumentMarkupManager>()).Register(new ShellLocks())
        .Register(Mock.Of<IQuickInfoContentProvider>()).Register(Logger.GetLogger("Solution"));
      var quickInfo = solution.GetComponents<VsQuickInfoComponentSinceVs16>().Single();
      // A container holding a plain string, the form of a squiggle's tip, which the filter must
      // keep.
      var squiggle = new ContainerElement(ContainerElementStyle.Stacked, "CS0103: The name 'x' does not exist");
      // The first item holds a ClassifiedTextElement, the form of Visual Studio's own quick info,
      // which the filter must drop.
      var items = new List<object>
      {
        new ContainerElement(ContainerElementStyle.Wrapped, new ClassifiedTextElement(new ClassifiedTextRun("keyword", "int"))),
        squiggle
      };

      // The check reads items afterwards, so the method works on the list it is given.
      quickInfo.FilterVsQuickInfoItems(items, "CSharp");

      Assert.That(items, Is.EqualTo(new object[] {squiggle}));
    }
  }
}
