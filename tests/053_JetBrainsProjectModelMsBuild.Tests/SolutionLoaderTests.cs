/*
 * Checks how MsBuildSolutionOrProjectFileLoader turns a solution or a lone project file into an
 * MsBuildSolution: project kinds, nesting, unloaded and failed projects, and the errors it
 * reports. SetUp registers a Consumer for a per-test lifetime, so every loader error lands in
 * myErrors in the order reported. TearDown ends that lifetime before disposing the host and
 * deleting the folder. Load falls back to the default user profile when a test passes none.
 */
using System.Collections.Generic;
using System.Linq;
using JetBrains.ProjectModel.MsBuild.Diagnostics;
using JetBrains.Util;
using NUnit.Framework;

namespace JetBrains.ProjectModel.MsBuild.Tests
{
  [TestFixture]
  public class SolutionLoaderTests
  {
    private IdeHost myHost;
    private TempFolder myFolder;
    private LifetimeDefinition myLifetime;
    private List<IMsBuildLoaderError> myErrors;

    [SetUp]
    public void SetUp()
    {
      myHost = new IdeHost();
      myFolder = new TempFolder();
      myLifetime = new LifetimeDefinition();
      myErrors = new List<IMsBuildLoaderError>();
      // The registration lasts until myLifetime ends, so each test sees only its own errors.
      myHost.Get<MsBuildErrorConsumers>().RegisterConsumer(myLifetime.Lifetime, new Consumer(myErrors));
    }

    [TearDown]
    public void TearDown()
    {
      myLifetime.Terminate();
      myHost.Dispose();
      myFolder.Dispose();
    }

    private MsBuildSolution Load(FileSystemPath path, IMsBuildSolutionUserProfile profile = null) =>
      myHost.Get<MsBuildSolutionOrProjectFileLoader>().LoadSolution(path, profile ?? MsBuildDefaultUserProfile.Instance);

    [Test]
    public void LoadsTheSolutionsProjectsWithTheirNesting()
    {
      var solution = Load(SampleSolution.Write(myFolder));

      Assert.That(myErrors, Is.Empty);
      // Only App and the Libs folder are roots, in solution order; Lib appears only as the
      // folder's child.
      Assert.That(solution.RootProjects.Select(p => p.ProjectName + ":" + p.Kind), Is.EqualTo(new[] {"App:Project", "Libs:SolutionFolder"}));
      var lib = solution.RootProjects[1].ChildProjects.Single();
      Assert.That(lib.ProjectName + ":" + lib.Kind, Is.EqualTo("Lib:Project"));
      // Lookup by file location returns the same object that the tree reaches.
      Assert.That(solution.GetProjectByLocation(FileSystemPath.Parse(myFolder.Path + "/Lib/Lib.csproj")), Is.SameAs(lib));
      Assert.That(lib.GetProjectInstance(Microsoft.Build.Execution.BuildManager.DefaultBuildManager).GetPropertyValue("AssemblyName"), Is.EqualTo("Lib"));
      // Both projects declare TargetFrameworkVersion v4.8, so the highest platform version is 4.8.
      Assert.That(solution.Version.MaxPlatformVersion, Is.EqualTo(new System.Version(4, 8)));
    }

    [Test]
    public void AProjectFileAloneIsASolutionOfOneProject()
    {
      SampleSolution.Write(myFolder);
      // The project file is loaded directly, with no solution file involved.
      var solution = Load(FileSystemPath.Parse(myFolder.Path + "/Lib/Lib.csproj"));

      Assert.That(myErrors, Is.Empty);
      Assert.That(solution.RootProjects.Single().ProjectName, Is.EqualTo("Lib"));
      Assert.That(solution.RootProjects.Single().IsProjectLoaded, Is.True);
    }

    [Test]
    public void ProjectsThatTheProfileLeavesOutStayUnloaded()
    {
      // The profile's predicate admits every project except Lib.
      var solution = Load(SampleSolution.Write(myFolder), new MsBuildDefaultUserProfile(p => p.ProjectName != "Lib"));

      var lib = solution.RootProjects[1].ChildProjects.Single();
      Assert.That(lib.Kind, Is.EqualTo(MsBuildProjectKind.ProjectUnloaded));
      // An unloaded project gives no project instance.
      Assert.That(lib.GetProjectInstance(Microsoft.Build.Execution.BuildManager.DefaultBuildManager), Is.Null);
    }

    [Test]
    public void ProjectsThatFailToLoadAreKeptAsFailedAndReported()
    {
      // The PropertyGroup is never closed, so the XML is malformed on its only line.
      myFolder.Write("Bad/Bad.csproj", "<Project><PropertyGroup></Project>");
      var solution = Load(myFolder.Write("S.sln", SampleSolution.Solution(
        SampleSolution.Project(SampleSolution.CSharp, "Missing", @"Missing\Missing.csproj", SampleSolution.AppGuid) +
        SampleSolution.Project(SampleSolution.CSharp, "Bad", @"Bad\Bad.csproj", SampleSolution.LibGuid))));

      // Both the missing file and the broken file stay in the solution as failed projects rather
      // than being dropped.
      Assert.That(solution.RootProjects.Select(p => p.Kind), Is.EqualTo(new[] {MsBuildProjectKind.ProjectLoadFailed, MsBuildProjectKind.ProjectLoadFailed}));
      Assert.That(myErrors[0].PresentableText, Does.StartWith("Project file '").And.EndsWith("Missing.csproj' not found."));
      Assert.That(myErrors[1], Is.TypeOf<MsBuildProjectLoadError>());
      Assert.That(((MsBuildProjectLoadError) myErrors[1]).LineNumber, Is.EqualTo(1));
    }

    [Test]
    public void ProjectsOfTheSameGuidAreReported()
    {
      SampleSolution.Write(myFolder);
      // The solution gives both entries AppGuid although Lib.csproj declares LibGuid, and a single
      // error lists both project names.
      Load(myFolder.Write("S.sln", SampleSolution.Solution(
        SampleSolution.Project(SampleSolution.CSharp, "App", @"App\App.csproj", SampleSolution.AppGuid) +
        SampleSolution.Project(SampleSolution.CSharp, "Lib", @"Lib\Lib.csproj", SampleSolution.AppGuid))));

      Assert.That(myErrors.Select(e => e.PresentableText), Is.EqualTo(new[] {"Following projects have the same 'ProjectGuid': App, Lib"}));
    }

    [Test]
    public void AMissingOrBrokenSolutionFileGivesNoSolution()
    {
      Assert.That(Load(FileSystemPath.Parse(myFolder.Path + "/None.sln")), Is.Null);
      // An entry without EndProject and with non-Guid values makes the file unparsable.
      Assert.That(Load(myFolder.Write("Broken.sln", "Microsoft Visual Studio Solution File, Format Version 12.00\r\nProject(\"x\") = \"A\", \"A.csproj\", \"y\"\r\n")), Is.Null);

      // Each failure gives null plus one error of its own type, with the missing file first.
      Assert.That(myErrors.Select(e => e.GetType()), Is.EqualTo(new[] {typeof(SolutionFileNotFound), typeof(SolutionFileParseError)}));
    }

    private sealed class Consumer : IMsBuildErrorConsumer
    {
      private readonly List<IMsBuildLoaderError> myErrors;

      public Consumer(List<IMsBuildLoaderError> errors)
      {
        myErrors = errors;
      }

      /// <summary>
      /// Errors are appended as they come, which the order checks rely on.
      /// </summary>
      public void LogError(IMsBuildLoaderError error) => myErrors.Add(error);
    }
  }
}
