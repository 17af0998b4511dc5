using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using JetBrains.Lifetimes;
using JetBrains.Platform.VisualStudio.Backend.ProjectModel.PropertiesExtender;
using JetBrains.Platform.VisualStudio.Protocol.Backend.ProjectModel;
using JetBrains.Platform.VisualStudio.Protocol.Backend.ProjectModel.PropertiesExtender;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.PropertiesExtender;
using JetBrains.ProjectModel.Search;
using JetBrains.ProjectModel.Settings;
using JetBrains.Threading;
using NUnit.Framework;

namespace VisualStudioBackend.Tests
{
  [TestFixture]
  public class PropertiesExtenderTests
  {
    /// <summary>
    /// The IDE's properties window asks the backend for the properties that the product adds to a file of a loaded
    /// project: the backend finds the file in its project model and answers with the value of the provider's property;
    /// a file that the model doesn't hold gets none.
    /// </summary>
    [Test]
    public void TheIdeAsksForAFilesPropertyAndTheProjectModelAnswers()
    {
      var guid = Guid.NewGuid();
      var solutionFile = BackendSolution.WriteFiles(("App.sln", BackendSolution.SolutionText(("App", @"App\App.csproj", guid))),
        ("App/App.csproj", "<Project Sdk=\"Microsoft.NET.Sdk\"></Project>"), ("App/Program.cs", "class Program {}"));
      using (var lifetime = new LifetimeDefinition())
      using (var ends = new ShellEnds())
      {
        var backend = BackendSolution.Open(lifetime.Lifetime, ends, solutionFile);
        backend.SolutionComponents.Register(new FileNameProvider());
        backend.SolutionComponents.Get<PropertiesExtenderFrontToBackInterop>();
        ends.Frontend.ActivateBindProxy<IProjectModelSynchronizerFromDiskSettingsFrontToBackInterop>(lifetime.Lifetime).ProjectSynchronizationSettings.Value =
          new ProjectSyncSettings {IsBackendCapableOfSync = true, UseVisualStudioByDefault = false};
        JetDispatcher.Run(() => backend.Solution.Projects.Count == 0, ShellEnds.Timeout);
        var properties = ends.Frontend.ActivateBindProxy<IPropertiesExtenderFrontToBackInterop>(lifetime.Lifetime);
        var project = new ProjectSearchDescriptor(guid);
        var file = new ProjectFileSearchDescriptor(project, solutionFile.Directory.Combine("App").Combine("Program.cs"));
        var missing = new ProjectFileSearchDescriptor(project, solutionFile.Directory.Combine("App").Combine("Missing.cs"));

        Assert.That(properties.CanExtend(file), Is.True);
        Assert.That(properties.GetPropertyDescriptorArgs(file).Select(args => args.Name), Is.EqualTo(new[] {"Name"}));
        Assert.That(properties.GetPropertyValue(file, "Name"), Is.EqualTo("Program.cs"));
        Assert.That(properties.GetPropertyValue(missing, "Name"), Is.Null);
      }
    }

    /// <summary>A provider of the platform: it adds a file's name, read from the project model, to the properties of files.</summary>
    private sealed class FileNameProvider : IPropertiesExtenderProvider
    {
      public bool CanExtend(IProjectItem projectItem, PropertiesLocation location) => projectItem is IProjectFile;

      public IEnumerable<PropertyDescriptor> GetPropertyDescriptors(IProjectItem projectItem) =>
        new[] {TypeDescriptor.GetProperties(typeof(IProjectItem))["Name"]};
    }
  }
}
