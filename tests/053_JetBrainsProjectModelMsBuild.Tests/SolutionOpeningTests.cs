/*
 * Writes sample solutions into a temporary folder, opens them through the MSBuild loader and
 * solution host as the IDE would, and checks the project model that the solution manager then
 * exposes. SetUp gives each test a fresh host and folder, and TearDown disposes both, so a
 * solution loaded in one test is never seen by another. Open is the one way into the model: it
 * loads the file, hands the result to the host under the reentrancy guard, and reads back the
 * current solution. The helpers Project and Tree then pick projects by name and render item trees
 * as text for comparison.
 */
using System.Linq;
using JetBrains.ProjectModel.Impl;
using JetBrains.ProjectModel.Properties;
using JetBrains.ProjectModel.Properties.CSharp;
using JetBrains.ProjectModel.Properties.Managed;
using JetBrains.ProjectModel.Properties.VB;
using JetBrains.ProjectModel.Update;
using JetBrains.Util;
using NUnit.Framework;

namespace JetBrains.ProjectModel.MsBuild.Tests
{
  [TestFixture]
  public class SolutionOpeningTests
  {
    /// <summary>
    /// Created anew by SetUp for every test and disposed by TearDown; every component the tests use
    /// is taken from it through Get.
    /// </summary>
    private IdeHost myHost;
    /// <summary>
    /// The folder that the sample solutions are written into; the tests build their expected paths
    /// from its Path.
    /// </summary>
    private TempFolder myFolder;

    [SetUp]
    public void SetUp()
    {
      myHost = new IdeHost();
      myFolder = new TempFolder();
    }

    [TearDown]
    public void TearDown()
    {
      // The host is disposed first, before the folder that holds the files it loaded is removed.
      myHost.Dispose();
      myFolder.Dispose();
    }

    /// <summary>Loads the solution and opens it as the IDE does: the solution host takes it under the reentrancy guard.</summary>
    private SolutionElement Open(FileSystemPath path, IMsBuildSolutionUserProfile profile = null)
    {
      // A null profile falls back to MsBuildDefaultUserProfile.Instance; a test passes its own
      // profile to keep chosen projects out of the load.
      var solution = myHost.Get<MsBuildSolutionOrProjectFileLoader>().LoadSolution(path, profile ?? MsBuildDefaultUserProfile.Instance);
      // Setting MsBuildSolution.Value is how the host receives the solution. The next line reads
      // CurrentSolution at once, so the test relies on this action having run by then rather than
      // still waiting in the queue.
      myHost.Locks.ReentrancyGuard.ExecuteOrQueue("Open", () => myHost.Get<MsBuildSolutionHost>().MsBuildSolution.Value = solution);
      return (SolutionElement) myHost.Get<SolutionManagerBase>().CurrentSolution;
    }

    /// <summary>
    /// Single throws when no project, or more than one, has that name, so a missing or duplicated
    /// project fails the test at once.
    /// </summary>
    private static ProjectImpl Project(SolutionElement solution, string name) => solution.Projects.Cast<ProjectImpl>().Single(p => p.Name == name);

    /// <summary>
    /// Renders a folder depth first. A subfolder becomes its name and a slash, followed by its own
    /// items two spaces deeper; a file becomes its name and its build action. For example, a folder
    /// Forms that holds Main.cs gives "Forms/\n  Main.cs COMPILE\n". Any item that is not a folder
    /// must be a ProjectFileDescriptor, or the cast throws.
    /// </summary>
    private static string Tree(IProjectFolderDescriptor folder, string indent = "") =>
      string.Concat(folder.Items.Select(item => item is IProjectFolderDescriptor sub
        ? indent + item.Name + "/\n" + Tree(sub, indent + "  ")
        : indent + item.Name + " " + ((ProjectFileDescriptor) item).Properties.BuildAction + "\n"));

    [Test]
    public void ReadsTheProjectsIntoTheProjectModel()
    {
      // SampleSolution.Write lays out the sample solution in the folder and returns the path of
      // the solution file, which Open takes.
      var solution = Open(SampleSolution.Write(myFolder));

      // EquivalentTo ignores order. Libs counts as a project in the model, and the next line
      // checks that Lib sits under it as its ParentProject.
      Assert.That(solution.Projects.Select(p => p.Name), Is.EquivalentTo(new[] {"App", "Libs", "Lib"}));
      Assert.That(Project(solution, "Lib").ParentProject, Is.SameAs(Project(solution, "Libs")));

      var app = Project(solution, "App");
      Assert.That(app.Location, Is.EqualTo(FileSystemPath.Parse(myFolder.Path + "/App/App.csproj")));
      Assert.That(app.ProjectProperties, Is.TypeOf<CSharpProjectProperties>());
      Assert.That(app.ProjectProperties.PlatformId.ToString(), Is.EqualTo(".NETFramework,Version=v4.8"));
      var settings = (ManagedProjectBuildSettings) app.ProjectProperties.BuildSettings;
      // Packing the values into arrays compares them in one assertion, so a failure shows every
      // value at once.
      Assert.That(new object[] {settings.DefaultNamespace, settings.OutputAssemblyName, settings.OutputType},
        Is.EqualTo(new object[] {"App.Root", "App", ProjectOutputType.CONSOLE_EXE}));
      // Single: exactly one active configuration is expected, and the next assertion shows it is
      // Debug.
      var configuration = app.ProjectProperties.GetActiveConfigurations<CSharpProjectConfiguration>().Single();
      Assert.That(new object[] {configuration.Name, configuration.DefineConstants, configuration.AllowUnsafeCode, configuration.WarningLevel, configuration.RelativeOutputDirectory},
        Is.EqualTo(new object[] {"Debug", "DEBUG;TRACE", true, 3, "bin/Debug/"}));

      // The descriptor named App only lets Tree walk the project's top-level items; the root's own
      // name does not appear in the output. Empty/ with nothing under it shows that a folder
      // without items is still listed.
      Assert.That(Tree(new ProjectFolderDescriptor("App", app.Location, app.Items)), Is.EqualTo(
        "Forms/\n  Main.cs COMPILE\n  Main.Designer.cs COMPILE\n" +
        "Linked/\n  Common.cs COMPILE\n" +
        "obj/\n  AssemblyInfo.g.cs COMPILE\n" +
        "Empty/\n" +
        "Program.cs COMPILE\n"));
      var forms = (IProjectFolderDescriptor) app.Items.Single(i => i.Name == "Forms");
      var designer = (ProjectFileProperties) forms.Items.Cast<ProjectFileDescriptor>().Single(f => f.Name == "Main.Designer.cs").Properties;
      var form = (ProjectFileProperties) forms.Items.Cast<ProjectFileDescriptor>().Single(f => f.Name == "Main.cs").Properties;
      // Main.Designer.cs depends upon Main.cs, and Main.cs carries the form subtype.
      Assert.That(new object[] {designer.DependsUponName, form.SubType}, Is.EqualTo(new object[] {"Main.cs", ItemSubType.FORM}));
      var linked = ((IProjectFolderDescriptor) app.Items.Single(i => i.Name == "Linked")).Items.Single();
      // The linked file sits in the Linked folder of the tree, but its Location is the real file
      // under Shared, outside the App folder.
      Assert.That(linked.Location, Is.EqualTo(FileSystemPath.Parse(myFolder.Path + "/Shared/Common.cs")));

      // Each reference is a pair: First is the descriptor and Second carries options such as
      // CopyLocal. The expected strings show that Dep is not copied locally, while mscorlib and
      // the project reference to Lib are.
      Assert.That(app.References.Select(r => r.First.GetType().Name + " " + r.First.Name + " " + r.Second.CopyLocal), Is.EquivalentTo(new[]
      {
        "ProjectToAssemblyReferenceDescriptor Dep False",
        "ProjectToAssemblyReferenceDescriptor mscorlib True",
        "ProjectToProjectReferenceByGuidDescriptor Lib True"
      }));
      // ToString("B") gives the braced form, and ToUpperInvariant matches the case of
      // SampleSolution.LibGuid.
      Assert.That(((ProjectToProjectReferenceByGuidDescriptor) app.References.Single(r => r.First.Name == "Lib").First).ProjectGuid.ToString("B").ToUpperInvariant(),
        Is.EqualTo(SampleSolution.LibGuid));
    }

    [Test]
    public void AnSdkStyleProjectIsReadWithTheSdksDefaultItems()
    {
      // The project file lists no items, so Class1.cs can only enter the model through the SDK's
      // default items.
      myFolder.Write("Lib/Lib.csproj", "<Project Sdk=\"Microsoft.NET.Sdk\"><PropertyGroup><TargetFramework>net48</TargetFramework></PropertyGroup></Project>");
      myFolder.Write("Lib/Class1.cs", "class Class1 {}");
      // A one-project solution built with SampleSolution's helpers, using the C# type id and Lib's
      // guid.
      var solution = Open(myFolder.Write("S.sln", SampleSolution.Solution(SampleSolution.Project(SampleSolution.CSharp, "Lib", @"Lib\Lib.csproj", SampleSolution.LibGuid))));

      var lib = Project(solution, "Lib");
      Assert.That(lib.ProjectProperties, Is.TypeOf<CSharpProjectProperties>());
      // The SDK project's net48 is expected to give the same platform id as the classic App
      // project's v4.8.
      Assert.That(lib.ProjectProperties.PlatformId.ToString(), Is.EqualTo(".NETFramework,Version=v4.8"));
      Assert.That(((ProjectFileDescriptor) lib.Items.Single(i => i.Name == "Class1.cs")).Properties.BuildAction.ToString(), Is.EqualTo("COMPILE"));
    }

    /// <summary>SDK-style projects that a solution lists under Visual Studio's newer type ids of C# and Visual Basic take
    /// their language's properties.</summary>
    [Test]
    public void SdkStyleProjectsUnderTheNewerTypeIdsTakeTheirLanguagesProperties()
    {
      // Both projects share this text; only the file extension and the type id in the solution
      // tell them apart.
      const string sdkProject = "<Project Sdk=\"Microsoft.NET.Sdk\"><PropertyGroup><TargetFramework>net48</TargetFramework></PropertyGroup></Project>";
      myFolder.Write("Cs/Cs.csproj", sdkProject);
      myFolder.Write("Vb/Vb.vbproj", sdkProject);
      var solution = Open(myFolder.Write("S.sln", SampleSolution.Solution(
        SampleSolution.Project("{9A19103F-16F7-4668-BE54-9A1E7A4F7556}", "Cs", @"Cs\Cs.csproj", SampleSolution.AppGuid) +
        SampleSolution.Project("{778DAE3C-4631-46EA-AA77-85C1314464D9}", "Vb", @"Vb\Vb.vbproj", SampleSolution.LibGuid))));

      Assert.That(Project(solution, "Cs").ProjectProperties, Is.TypeOf<CSharpProjectProperties>());
      Assert.That(Project(solution, "Vb").ProjectProperties, Is.TypeOf<VBProjectProperties>());
    }

    [Test]
    public void AReferenceToAProjectThatIsNotLoadedIsToItsOutputAssembly()
    {
      // The profile turns down the project named Lib, so only App and Libs are loaded.
      var solution = Open(SampleSolution.Write(myFolder), new MsBuildDefaultUserProfile(p => p.ProjectName != "Lib"));

      Assert.That(solution.Projects.Select(p => p.Name), Is.EquivalentTo(new[] {"App", "Libs"}));
      var lib = Project(solution, "App").References.Select(r => r.First).Single(r => r.Name == "Lib");
      Assert.That(lib, Is.TypeOf<ProjectToAssemblyReferenceDescriptor>());
      // With Lib not loaded, App's project reference becomes an assembly reference to Lib.dll in
      // Lib's bin/Debug folder.
      Assert.That(lib.Location, Is.EqualTo(FileSystemPath.Parse(myFolder.Path + "/Lib/bin/Debug/Lib.dll")));
    }

    [Test]
    public void AnotherSolutionReplacesTheOpenOneAndClosingLeavesNone()
    {
      var path = SampleSolution.Write(myFolder);
      var first = Open(path);
      // Opening the same path again yields a new SolutionElement that takes the place of the
      // first.
      var second = Open(path);
      var manager = myHost.Get<SolutionManagerBase>();

      Assert.That(second, Is.Not.SameAs(first));
      Assert.That(second.Projects.Select(p => p.Name), Is.EquivalentTo(new[] {"App", "Libs", "Lib"}));
      // Setting the host's solution to null under the same guard closes it, so the manager is left
      // with no current solution.
      myHost.Locks.ReentrancyGuard.ExecuteOrQueue("Close", () => myHost.Get<MsBuildSolutionHost>().MsBuildSolution.Value = null);
      Assert.That(manager.CurrentSolution, Is.Null);
    }
  }
}
