using System;
using System.IO;
using System.Linq;
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.Application.Catalogs;
using JetBrains.Application.Components;
using JetBrains.Application.Threading;
using JetBrains.Lifetimes;
using JetBrains.MelbeTra.Psi.JavaScript;
using JetBrains.MelbeTra.Psi.JavaScript.Services.Json;
using JetBrains.Platform.VisualStudio.SinceVs10.TextControl;
using JetBrains.ProjectModel;
using JetBrains.PsiFeatures.VisualStudio.SinceVs16.TextControl.Json;
using JetBrains.TextControl.TextControlsManagement;
using JetBrains.TextControl.WinFormsImpl;
using JetBrains.Util;
using Microsoft.VisualStudio.Editor;
using Moq;
using NUnit.Framework;

namespace JetBrains.PsiFeatures.VisualStudio.SinceVs16.Tests
{
  /// <summary>Visual Studio 2019 editing JavaScript and JSON.</summary>
  public interface IVisualStudio2019JavaScriptZone : IVisualStudio2019Zone, IRequire<ILanguageJavaScriptZone>
  {
  }

  /// <summary>The element of Visual Studio 2019's JSON schema dropdown, as its type is named.</summary>
  public sealed class VsJsonSchemaDropdownControl
  {
  }

  [TestFixture]
  public class JsonSchemaSelectorMonitorTests
  {
    /// <summary>The solution's monitor of Visual Studio's JSON schema selector, as the IDE in Visual Studio 2019 makes it,
    /// tells Visual Studio's schema dropdown by the short name in its type's name.</summary>
    [Test]
    public void TheSchemaDropdownIsToldByItsTypesName()
    {
      using var lifetime = new LifetimeDefinition();
      var folder = Path.Combine(Path.GetTempPath(), "026-solution-" + Path.GetRandomFileName());
      Directory.CreateDirectory(folder);
      lifetime.Lifetime.OnTermination(() => Directory.Delete(folder, true));
      File.Copy(typeof(JsonSchemaSelectorMonitorSinceVs16).Assembly.Location, Path.Combine(folder, Path.GetFileName(typeof(JsonSchemaSelectorMonitorSinceVs16).Assembly.Location)));
      var catalog = ComponentCatalog.Create(FileSystemPath.Parse(folder), null, typeof(IVisualStudio2019JavaScriptZone));
      var solution = new ComponentContainer(lifetime.Lifetime, "Solution").RegisterCatalog<SolutionComponentAttribute>(new ShellPartCatalogSet(catalog))
        .Register(new TextControlManager(new RunningTextControls())).Register(Mock.Of<IVsEditorAdaptersFactoryService>())
        .Register(Mock.Of<ISolution>()).Register(Mock.Of<IJsonSchemaManager>()).Register(new ShellLocks()).Register(new MapTextControlIdsToTextViews());
      var monitor = solution.GetComponents<JsonSchemaSelectorMonitorSinceVs16>().Single();

      Assert.That(monitor.IsJsonDropdown(new VsJsonSchemaDropdownControl()), Is.True);
      Assert.That(monitor.IsJsonDropdown(new object()), Is.False);
    }
  }
}
