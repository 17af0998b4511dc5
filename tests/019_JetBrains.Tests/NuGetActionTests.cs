using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using JetBrains.Application.DataContext;
using JetBrains.Platform.VisualStudio.Backend.ProjectDocumentsNuget.Internal;
using JetBrains.Platform.RdFramework.Actions;
using JetBrains.Platform.VisualStudio.Protocol.Backend.Actions;
using JetBrains.Platform.VisualStudio.Protocol.Frontend.NuGet.Internal;
using JetBrains.Platform.VisualStudio.Protocol.OopCommon;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.DataContext;
using JetBrains.ProjectModel.Impl;
using JetBrains.ProjectModel.Properties;
using JetBrains.ProjectModel.Search;
using JetBrains.ProjectModel.Update;
using JetBrains.Rd.Reflection;
using JetBrains.Rider.Model;
using JetBrains.Util;
using NUnit.Framework;

namespace VisualStudioBackend.Tests
{
  [TestFixture]
  public class NuGetActionTests
  {
    /// <summary>
    /// The internal action that dumps Visual Studio's NuGet packages of a project, run by its id from the IDE through the
    /// backend's action system: offered where a project is in the context, it asks the IDE's NuGet interop, published
    /// into the backend's container, to dump those of the project.
    /// </summary>
    [Test]
    public void TheDumpActionAsksTheIdeForTheProjectsPackages()
    {
      using (var ends = new ShellEnds())
      {
        var ide = new IdeNuGet();
        ends.Frontend.InitBind(ide, ends.Lifetime);
        var shell = BackendShell.Create(ends);
        PublishComponent.InjectProxyToContainer<IBackendToVisualStudioNuGetActionsInterop>(ends.Lifetime, ends.Backend, shell);
        var guid = Guid.NewGuid();
        var root = FileSystemPath.Parse(Path.Combine(Path.GetTempPath(), "backend-nuget"));
        var project = new ProjectImpl(ProjectDescriptor.CreateByProjectFile(guid,
          new UnknownProjectProperties(new List<Guid>(), null, null), null, new ProjectFileDescriptor(root / "App.csproj", null)), null);
        var actions = ends.Frontend.ActivateBindProxy<IVisualStudioToBackendActionsInterop>(ends.Lifetime);
        Assert.That(Evaluate(actions).Available, Is.False);

        shell.Get<DataContexts>().RegisterDataRule(ends.Lifetime, "Project", ProjectModelDataConstants.PROJECT, _ => (IProject) project);
        Assert.That(Evaluate(actions).Available, Is.True);
        Assert.That(actions.ExecuteAsync(ends.Lifetime, nameof(DumpNuGetVsPackages), new List<RdDataConstant>()).Wait(ShellEnds.Timeout), Is.True);
        ShellEnds.WaitFor(() => ide.Dumped.Count == 1, "the IDE was not asked");
        lock (ide.Dumped)
          Assert.That(ide.Dumped[0].ProjectGuid, Is.EqualTo(guid));
      }
    }

    private static EvaluatedActionDescriptor Evaluate(IVisualStudioToBackendActionsInterop actions)
    {
      var evaluated = actions.EvaluateAsync(new ActionUpdateRequest(new List<RdDataConstant>(), nameof(DumpNuGetVsPackages)));
      Assert.That(evaluated.Wait(ShellEnds.Timeout), Is.True);
      return evaluated.Result;
    }

    /// <summary>The IDE's NuGet interop: it notes each project whose packages it dumps.</summary>
    private sealed class IdeNuGet : RdExtReflectionBindableBase, IBackendToVisualStudioNuGetActionsInterop
    {
      public readonly List<IProjectSearchDescriptor> Dumped = new List<IProjectSearchDescriptor>();

      public Task DumpNuGetVsPackages(IProjectSearchDescriptor project)
      {
        lock (Dumped)
          Dumped.Add(project);
        return Task.CompletedTask;
      }
    }
  }
}
