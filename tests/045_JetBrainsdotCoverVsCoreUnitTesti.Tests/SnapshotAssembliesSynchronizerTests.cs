/*
 * Checks how the solution's snapshot assemblies synchronizer finds the output assemblies of
 * projects. It calls the private GetProjectsOutputFiles by reflection, once without and once with
 * a server workspace. Without a workspace it returns local paths under the project's bin folder.
 * With a workspace, a mocked workspace controller hands over a workspace whose context yields a
 * mocked server facade. The facade records each upload and answers with a remote path, so the test
 * can see what was uploaded and which paths come back. Project builds mocked library projects that
 * output into a given folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using JetBrains.dotCover.Core.Workspaces.Model.Interface;
using JetBrains.dotCover.Ide.Core.UnitTesting.Model.SolutionCoverage;
using JetBrains.dotCover.Vs.Core.UnitTesting.Model.RemoteCoverage.ServerFacade;
using JetBrains.dotCover.Workspace;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Properties;
using JetBrains.ProjectModel.Properties.Managed;
using JetBrains.Util;
using JetBrains.Util.Threading;
using Moq;
using NUnit.Framework;

namespace JetBrains.dotCover.Vs.Core.UnitTesting.Tests
{
  [TestFixture]
  public class SnapshotAssembliesSynchronizerTests
  {
    [Test]
    public void ProjectsOutputAssembliesAreUploadedOncePerFolderAndGivenAsTheirRemoteCopiesWhileTheServersWorkspaceIsBound()
    {
      using var lifetime = new LifetimeDefinition();
      // Each run gets its own random temporary folder, which is deleted when the lifetime ends.
      var folder = FileSystemPath.Parse(Path.Combine(Path.GetTempPath(), "045-sync-" + Path.GetRandomFileName()));
      var output = folder.Combine("bin");
      Directory.CreateDirectory(output.FullPath);
      lifetime.Lifetime.OnTermination(() => Directory.Delete(folder.FullPath, true));
      // bin holds App's assembly and pdb and an unrelated Lib.dll, so the test can tell whether
      // the whole folder is uploaded.
      foreach (var file in new[] {"App.dll", "App.pdb", "Lib.dll"})
        File.WriteAllText(output.Combine(file).FullPath, file);
      // Two projects with the same folder and assembly name: each one gets a result, but their
      // shared folder must be uploaded only once.
      var projects = new[] {Project(folder, "App"), Project(folder, "App")};
      var ide = new CoverageIde(lifetime.Lifetime);
      var synchronizer = ide.Solution.GetComponents<SolutionCoverageSnapshotAssembliesSynchronizer>().Single();
      // The method is private and found by name, so renaming it breaks this test.
      var outputFiles = typeof(SolutionCoverageSnapshotAssembliesSynchronizer).GetMethod("GetProjectsOutputFiles", BindingFlags.Instance | BindingFlags.NonPublic);

      // No workspace of the server is bound: the local assemblies.
      Assert.That(outputFiles.Invoke(synchronizer, new object[] {projects}), Is.EqualTo(new[] {output.Combine("App.dll"), output.Combine("App.dll")}));

      // Records the name of each uploaded file, in call order.
      var uploaded = new List<string>();
      var server = new Mock<IRemoteCoverageServerFacade>();
      server.Setup(s => s.SynchronizedLifetime).Returns(new SynchronizedLifetime(lifetime.Lifetime));
      string remote = null;
      // Moq needs a variable for the out argument in the setup. The real value is set in the
      // UploadFile callback, because Action and Func delegates cannot take out parameters.
      server.Setup(s => s.TryUploadFileToStorage(It.IsAny<string>(), It.IsAny<string>(), It.IsAny<DateTime>(), It.IsAny<string>(), out remote))
        .Returns(new UploadFile((string storage, string file, DateTime time, string name, out string remoteName) =>
        {
          uploaded.Add(name);
          // Example: storage "s" and name "App.dll" give the remote path "/remote/s/App.dll".
          remoteName = "/remote/" + storage + "/" + name;
          return true;
        }));
      var context = Mock.Of<IWorkspaceContext>();
      var facade = server.Object;
      // The synchronizer reaches the server through this context, which yields the facade.
      Mock.Get(context).Setup(c => c.TryGetValue(out facade)).Returns(true);
      var workspace = Mock.Of<IWorkspace>(w => w.WorkspaceContainer.GetComponent<IWorkspaceContext>() == context);
      // Runs the given action at once with the mocked workspace and reports success, as if a
      // server's workspace were bound.
      ide.WorkspaceController.Setup(c => c.TryExecuteWithWorkspace(It.IsAny<Action<IWorkspace, Lifetime>>()))
        .Callback((Action<IWorkspace, Lifetime> action) => action(workspace, lifetime.Lifetime)).Returns(true);

      var remoteFiles = ((IEnumerable<FileSystemPath>) outputFiles.Invoke(synchronizer, new object[] {projects})).ToList();
      // EquivalentTo ignores order but counts repeats, so a second upload of the folder for the
      // duplicate project would fail here.
      Assert.That(uploaded, Is.EquivalentTo(new[] {"App.dll", "Lib.dll", "App.pdb"}));
      Assert.That(remoteFiles.Select(f => f.Name), Is.EqualTo(new[] {"App.dll", "App.dll"}));
      // The returned paths point into the remote storage and no longer contain the local output
      // folder.
      Assert.That(remoteFiles[0].FullPath, Does.StartWith("/remote/").And.Not.Contain(output.FullPath));
    }

    /// <summary>
    /// Gives the upload callback the same out parameter as TryUploadFileToStorage.
    /// </summary>
    private delegate bool UploadFile(string storage, string file, DateTime time, string name, out string remoteName);

    /// <summary>A library project whose active configuration builds into bin.</summary>
    private static IProject Project(FileSystemPath folder, string assembly)
    {
      // CallBase lets the abstract configuration run its real SetRelativeOutputDirectory, which
      // resolves "bin" against the folder.
      var configuration = new Mock<ManagedProjectConfigurationBase> {CallBase = true}.Object;
      configuration.SetRelativeOutputDirectory("bin", folder);
      var properties = Mock.Of<IProjectProperties>(p =>
        p.BuildSettings == new ManagedProjectBuildSettings {OutputAssemblyName = assembly, OutputType = ProjectOutputType.LIBRARY} &&
        p.GetActiveConfigurations<ManagedProjectConfigurationBase>() == new[] {configuration});
      // The project file sits in the folder and is named after the assembly, for example
      // App.csproj.
      return Mock.Of<IProject>(p => p.ProjectProperties == properties && p.ProjectFileLocation == folder.Combine(assembly + ".csproj"));
    }
  }
}
