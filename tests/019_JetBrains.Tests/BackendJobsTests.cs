/*
 * Tests two backend jobs across the protocol between the test's two ends. Solution builds one
 * project model in memory from descriptors, and both tests look its project and file up by the
 * same guid and paths. The first binds the backend's project model query over a locator of that
 * solution and calls it through the IDE's proxy. The second binds VcxEditor on the IDE's side,
 * which notes each call, and checks the calls a C++ remove action makes on commit and their order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using JetBrains.Application.Threading;
using JetBrains.Platform.VisualStudio.Backend.ProjectDocuments.Transactions.ActionsVisualC;
using JetBrains.Platform.VisualStudio.Backend.ProjectModel;
using JetBrains.Platform.VisualStudio.Protocol.Backend.ProjectModel;
using JetBrains.Platform.VisualStudio.Protocol.Frontend.ProjectModel;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Impl;
using JetBrains.ProjectModel.Properties;
using JetBrains.ProjectModel.Search;
using JetBrains.ProjectModel.Update;
using JetBrains.Rd.Reflection;
using JetBrains.Util;
using NUnit.Framework;

namespace VisualStudioBackend.Tests
{
  [TestFixture]
  public class BackendJobsTests
  {
    /// <summary>
    /// Made once a run and shared by the descriptor and the search descriptors, so a query by it
    /// finds the project.
    /// </summary>
    private static readonly Guid ourProjectGuid = Guid.NewGuid();
    /// <summary>
    /// Only paths: the model is built from descriptors and its files are not read.
    /// </summary>
    private static readonly FileSystemPath ourRoot = FileSystemPath.Parse(Path.Combine(Path.GetTempPath(), "backend-tests"));
    private static readonly FileSystemPath ourSource = ourRoot / "Src" / "A.cs";

    /// <summary>A solution with one project: App.csproj, and Src/A.cs compiled in it.</summary>
    private static SolutionElement Solution(out IProject project)
    {
      // A project of .NET Framework 4.8 with no project type guids, made from its project file
      // App.csproj.
      var descriptor = ProjectDescriptor.CreateByProjectFile(ourProjectGuid,
        new UnknownProjectProperties(new List<Guid>(), JetBrains.Application.platforms.PlatformID.CreateFromName(".NETFramework", new Version(4, 8)), null), null,
        new ProjectFileDescriptor(ourRoot / "App.csproj", null));
      // The build action set here is what GetBuildAction must answer.
      descriptor.Items.Add(new ProjectFolderDescriptor("Src", ourRoot / "Src",
        new IProjectItemDescriptor[] {new ProjectFileDescriptor(ourSource, new ProjectFileProperties {BuildAction = BuildAction.COMPILE})}));
      var solution = new SolutionElement(ourRoot / "App.sln", null, null, null, null);
      // The project is handed out through the out parameter in the same step it is added.
      solution.Projects.Add(project = new ProjectImpl(descriptor, null));
      return solution;
    }

    /// <summary>
    /// The IDE asks the backend's project model about a file: the query handler, bound on the backend's shell, finds
    /// the file through the locator and answers with its folder and its build action.
    /// </summary>
    [Test]
    public void ProjectModelQueryAnswersTheIde()
    {
      using (var ends = new ShellEnds())
      {
        var handler = new ProjectModelQueryInterop(ends.Lifetime, ends.Backend, new BackendProjectModelLocator(Solution(out _)));
        var query = ends.Frontend.ActivateBindProxy<IProjectModelQueryInterop>(ends.Lifetime);
        // The query is called only after the handler reports that the IDE's proxy is connected.
        ShellEnds.WaitFor(() => handler.Connected.Value, "the IDE's proxy did not meet the handler");

        var file = new ProjectFileSearchDescriptor(new ProjectSearchDescriptor(ourProjectGuid), ourSource);
        // The answer is read as a folder descriptor; its location and owner project are checked
        // next.
        var folder = (ProjectFolderSearchDescriptor) query.GetParentFolder(file);
        Assert.That(folder.Location, Is.EqualTo(new VirtualFileSystemPath((ourRoot / "Src").FullPath)));
        Assert.That(folder.OwnerProject.ProjectGuid, Is.EqualTo(ourProjectGuid));
        Assert.That(query.GetBuildAction(file, null), Is.EqualTo(BuildAction.COMPILE));
      }
    }

    /// <summary>
    /// Removing a file from a C++ project: the action asks the IDE's project system to remove the file of the
    /// project, and to refresh the project's tree, which shows all files.
    /// </summary>
    [Test]
    public void VcxRemoveActionCommitsThroughTheIde()
    {
      using (var ends = new ShellEnds())
      {
        // The IDE says the project shows all files.
        var ide = new VcxEditor {ShowAllFiles = true};
        ends.Frontend.InitBind(ide, ends.Lifetime);
        // The backend's proxy to the IDE's editor, which the remove action calls.
        var editor = ends.Backend.ActivateBindProxy<IVcxProjectModelEditorInterop>(ends.Lifetime);
        ShellEnds.WaitFor(() => ide.Connected.Value, "the backend's proxy did not meet the IDE's editor");

        Solution(out var project);
        // The one folder, Src, and its one item, A.cs.
        var file = project.GetSubItems().OfType<IProjectFolder>().Single().GetSubItems().Single();
        var action = new VcxRemoveAction(file, new ShellLocks(), false, editor);
        // Prepare must run before Commit; the IDE's calls are checked only after both.
        action.Prepare();
        action.Commit();

        // The removal first, then the question about showing all files, then the refresh, in that
        // order.
        Assert.That(ide.Calls, Is.EqualTo(new[] {"Remove " + ourProjectGuid + " " + ourSource, "IsShowAllFiles " + ourProjectGuid, "Refresh"}));
      }
    }

    /// <summary>The IDE's project system of C++ projects, as the IDE's side binds it: it notes each call.</summary>
    private sealed class VcxEditor : RdExtReflectionBindableBase, IVcxProjectModelEditorInterop
    {
      /// <summary>
      /// Each call is noted as its name and arguments, so the test compares calls and their order
      /// as strings.
      /// </summary>
      public readonly List<string> Calls = new List<string>();
      public bool ShowAllFiles;

      public bool HasVcProject(IProjectSearchDescriptor projectDescriptor) => true;

      public bool IsShowAllFiles(IProjectSearchDescriptor projectDescriptor)
      {
        Calls.Add("IsShowAllFiles " + projectDescriptor.ProjectGuid);
        return ShowAllFiles;
      }

      public void AddFile(IProjectSearchDescriptor projectDescriptor, VirtualFileSystemPath location, bool useSelection) => Calls.Add("AddFile " + location);

      public void AddFolder(IProjectSearchDescriptor projectDescriptor, VirtualFileSystemPath location) => Calls.Add("AddFolder " + location);

      /// <summary>
      /// The item is cast to a file descriptor, so a folder sent here would throw
      /// InvalidCastException.
      /// </summary>
      public void Remove(IProjectSearchDescriptor projectDescriptor, IProjectFileOrFolderSearchDescriptor fileOrFolder) =>
        Calls.Add("Remove " + projectDescriptor.ProjectGuid + " " + ((ProjectFileSearchDescriptor) fileOrFolder).Location);

      public void Refresh() => Calls.Add("Refresh");
    }
  }
}
