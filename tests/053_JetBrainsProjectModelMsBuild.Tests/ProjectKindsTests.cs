/*
 * Opens projects of several kinds through the IDE's project model and checks the properties, items
 * and references built from them, plus the errors reported while their targets run. Each test gets
 * a new IdeHost and TempFolder in SetUp and writes its project files. Open then loads the solution
 * and publishes it as the current one under the host's locks, and Names flattens a project's item
 * tree into slash-separated paths for comparison. ExtraTargetsProvider is picked up as a shell
 * component from the test assemblies, and the plug-in test relies on its target names matching
 * targets declared in that test's project file.
 */
using System.Linq;
using JetBrains.Application;
using JetBrains.ProjectModel.Build;
using JetBrains.ProjectModel.Impl;
using JetBrains.ProjectModel.MsBuild.Diagnostics;
using JetBrains.ProjectModel.Properties;
using JetBrains.ProjectModel.Properties.CSharp;
using JetBrains.ProjectModel.Properties.VB;
using JetBrains.ProjectModel.Properties.VCXProj;
using JetBrains.ProjectModel.Properties.WebSite;
using JetBrains.ProjectModel.Update;
using JetBrains.ProjectModel.Update.SdkReferences;
using JetBrains.Util;
using NUnit.Framework;

namespace JetBrains.ProjectModel.MsBuild.Tests
{
  /// <summary>A plug-in of the IDE that asks for more targets to be built when projects are read.</summary>
  [ShellComponent]
  public class ExtraTargetsProvider : IMsBuildTargetsProvider
  {
    /// <summary>
    /// A new array is made on each read. The names must match the targets written in
    /// TargetsOfPlugInsAddFilesAndReferences, or that test finds neither the generated file nor the
    /// extra reference.
    /// </summary>
    public System.Collections.Generic.IEnumerable<string> TargetsForReferences => new[] {"ResolveExtraReferences"};
    public System.Collections.Generic.IEnumerable<string> TargetsForItems => new[] {"GenerateExtraItems"};
  }

  /// <summary>Projects of other kinds, and the targets, errors and references around reading them.</summary>
  [TestFixture]
  public class ProjectKindsTests
  {
    private IdeHost myHost;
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
      myHost.Dispose();
      myFolder.Dispose();
    }

    private SolutionElement Open(FileSystemPath path)
    {
      // Loading runs outside the locks; only publishing the loaded solution goes through the
      // reentrancy guard.
      var solution = myHost.Get<MsBuildSolutionOrProjectFileLoader>().LoadSolution(path, MsBuildDefaultUserProfile.Instance);
      myHost.Locks.ReentrancyGuard.ExecuteOrQueue("Open", () => myHost.Get<MsBuildSolutionHost>().MsBuildSolution.Value = solution);
      // CurrentSolution is read right after ExecuteOrQueue, so this relies on the assignment
      // running at once rather than being queued.
      return (SolutionElement) myHost.Get<SolutionManagerBase>().CurrentSolution;
    }

    /// <summary>
    /// Single fails the test when no project, or more than one, has the name.
    /// </summary>
    private static ProjectImpl Project(SolutionElement solution, string name) => solution.Projects.Cast<ProjectImpl>().Single(p => p.Name == name);

    /// <summary>
    /// Folders add their items prefixed with the folder's name, recursively, and an empty folder
    /// adds nothing. For App holding folder gen with Extra.cs, the result is {"gen/Extra.cs"}.
    /// </summary>
    private static string[] Names(IProjectFolderDescriptor folder) =>
      folder.Items.SelectMany(item => item is IProjectFolderDescriptor sub ? Names(sub).Select(name => item.Name + "/" + name) : new[] {item.Name}).ToArray();

    [Test]
    public void VisualBasicAndDatabaseProjectsTakeTheirLanguagesProperties()
    {
      // A vbproj with no SDK imports: MyType, OptionStrict and DefineDebug must map onto the VB
      // settings and the active configuration, and the Import items must map onto the imported
      // namespaces.
      myFolder.Write("Vb/Vb.vbproj", @"<Project>
  <PropertyGroup>
    <TargetFrameworkVersion>v4.8</TargetFrameworkVersion>
    <MyType>Console</MyType>
    <OptionStrict>On</OptionStrict>
    <DefineDebug>true</DefineDebug>
    <NoStdLib>true</NoStdLib>
  </PropertyGroup>
  <ItemGroup><Import Include=""System"" /><Import Include=""System.Linq"" /></ItemGroup>
</Project>");
      // A database project whose TargetLanguage is CS must get C# project properties.
      myFolder.Write("Db/Db.sqlproj", "<Project><PropertyGroup><TargetLanguage>CS</TargetLanguage></PropertyGroup></Project>");
      var solution = Open(myFolder.Write("S.sln", SampleSolution.Solution(
        SampleSolution.Project("{F184B08F-C81C-45F6-A57F-5ABD9991F28F}", "Vb", @"Vb\Vb.vbproj", SampleSolution.AppGuid) +
        SampleSolution.Project("{00D1A9C2-B5F0-4AF3-8072-F6C62B433612}", "Db", @"Db\Db.sqlproj", SampleSolution.LibGuid))));

      var vb = Project(solution, "Vb");
      var settings = (VBBuildSettings) vb.ProjectProperties.BuildSettings;
      Assert.That(new object[] {settings.ApplicationType, settings.OptionStrict, vb.ProjectProperties.GetActiveConfigurations<VBProjectConfiguration>().Single().DefineDebug},
        Is.EqualTo(new object[] {"Console", OptionStrict.On, true}));
      Assert.That(settings.ImportedNamespaces, Is.EqualTo(new[] {"System", "System.Linq"}));
      // Even with NoStdLib set, Microsoft.VisualBasic is expected as the single reference.
      Assert.That(vb.References.Select(r => r.First.Name), Is.EqualTo(new[] {"Microsoft.VisualBasic"}));
      Assert.That(Project(solution, "Db").ProjectProperties, Is.TypeOf<CSharpProjectProperties>());
    }

    [Test]
    public void ACppProjectFileAloneIsKnownByItsLanguage()
    {
      // Opened without a solution file, so the solution holds this one project.
      var solution = Open(myFolder.Write("Native/Native.vcxproj", @"<Project>
  <PropertyGroup>
    <Language>C++</Language>
    <ConfigurationType>DynamicLibrary</ConfigurationType>
  </PropertyGroup>
  <ItemDefinitionGroup><ClCompile><PreprocessorDefinitions>WIN32;NDEBUG</PreprocessorDefinitions><CompileAsManaged>Safe</CompileAsManaged></ClCompile></ItemDefinitionGroup>
  <ItemGroup>
    <ClCompile Include=""main.cpp""><RuntimeLibrary>MultiThreadedDebugDLL</RuntimeLibrary></ClCompile>
    <ClInclude Include=""main.h"" />
  </ItemGroup>
</Project>"));

      var native = solution.Projects.Cast<ProjectImpl>().Single();
      Assert.That(native.ProjectProperties, Is.TypeOf<VCXProjectProperties>());
      var configuration = native.ProjectProperties.GetActiveConfigurations<VCXProjectConfiguration>().Single();
      // The ClCompile defaults in ItemDefinitionGroup show up on the configuration:
      // PreprocessorDefinitions as DefineConstants, and CompileAsManaged as its option.
      Assert.That(new object[] {configuration.ConfigurationType, configuration.Properties.CompileAsManagedOptions, configuration.DefineConstants},
        Is.EqualTo(new object[] {ConfigurationTypes.DynamicLibrary, VCXCompileAsManagedOptions.Safe, "WIN32;NDEBUG"}));
      var files = native.Items.Cast<ProjectFileDescriptor>().ToDictionary(f => f.Name, f => (VCProjectFileProperties) f.Properties);
      // Per file, main.cpp, a ClCompile item, has the compiler tool and its own RuntimeLibrary
      // metadata, while main.h, a ClInclude item, has no compiler tool.
      Assert.That(new object[] {files["main.cpp"].HasCompilerTool, files["main.cpp"].Properties.RuntimeLibrary, files["main.h"].HasCompilerTool},
        Is.EqualTo(new object[] {true, RuntimeLibraryOption.MultiThreadedDebugDLL, false}));
    }

    [Test]
    public void AWebSiteIsItsFolderWithoutVersionControlFiles()
    {
      // A web site has no project file, so its items come from the folder itself, and the file
      // under .git must not appear among them.
      myFolder.Write("Site/Default.aspx", "");
      myFolder.Write("Site/App_Code/Util.cs", "");
      myFolder.Write("Site/.git/description.txt", "");
      // The solution entry names the folder with a trailing backslash and carries the site's
      // framework and language in a WebsiteProperties section.
      var solution = Open(myFolder.Write("S.sln", SampleSolution.Solution(
        "Project(\"{E24C65DC-7377-472B-9ABA-BC803B73C61A}\") = \"Site\", \"Site\\\", \"" + SampleSolution.AppGuid + "\"\r\n" +
        "\tProjectSection(WebsiteProperties) = preProject\r\n\t\tTargetFrameworkMoniker = \".NETFramework,Version%3Dv4.5\"\r\n" +
        "\t\tDefaultWebSiteLanguage = \"Visual C#\"\r\n\tEndProjectSection\r\nEndProject\r\n")));

      var site = solution.Projects.Cast<ProjectImpl>().Single();
      Assert.That(Names(new ProjectFolderDescriptor("Site", site.Location, site.Items)), Is.EquivalentTo(new[] {"App_Code/Util.cs", "Default.aspx"}));
      Assert.That(((WebSiteProjectProperties) site.ProjectProperties).Language, Is.EqualTo(ProjectLanguage.CSHARP));
      // The escaped '%3D' in the solution text comes back as '=', so
      // ".NETFramework,Version%3Dv4.5" becomes ".NETFramework,Version=v4.5".
      Assert.That(site.ProjectProperties.PlatformId.ToString(), Is.EqualTo(".NETFramework,Version=v4.5"));
    }

    [Test]
    public void TargetsOfPlugInsAddFilesAndReferences()
    {
      // The manifest's DisplayName, "My SDK", is the name the SDK reference must get.
      myFolder.Write("sdks/My.Sdk/SDKManifest.xml", "<FileList DisplayName=\"My SDK\" />");
      // The project has no static Compile items, so gen/Extra.cs can only come from
      // GenerateExtraItems. NoStdLib keeps the references to the two that the targets return.
      var solution = Open(myFolder.Write("App/App.csproj", @"<Project>
  <PropertyGroup><Language>C#</Language><TargetFrameworkVersion>v4.8</TargetFrameworkVersion><NoStdLib>true</NoStdLib></PropertyGroup>
  <Target Name=""GenerateExtraItems""><ItemGroup><Compile Include=""gen/Extra.cs"" /></ItemGroup></Target>
  <Target Name=""ResolveExtraReferences"" Returns=""@(ExtraReference)""><ItemGroup><ExtraReference Include=""extra/Extra.dll"" /></ItemGroup></Target>
  <Target Name=""ResolveSDKReferences"" Returns=""@(ResolvedSdk)""><ItemGroup><ResolvedSdk Include=""../sdks/My.Sdk"" /></ItemGroup></Target>
</Project>"));

      var app = solution.Projects.Cast<ProjectImpl>().Single();
      Assert.That(Names(new ProjectFolderDescriptor("App", app.Location, app.Items)), Is.EqualTo(new[] {"gen/Extra.cs"}));
      // Extra.dll does not exist on disk, yet the reference is still expected, named by its file
      // name without the extension.
      Assert.That(app.References.Select(r => r.First.GetType().Name + " " + r.First.Name), Is.EquivalentTo(new[]
      {
        "ProjectToAssemblyReferenceDescriptor Extra",
        "ProjectToSdkReferenceDescriptor My SDK"
      }));
    }

    [Test]
    public void ErrorsOfTheTargetsBuiltAreReportedWithTheirFile()
    {
      var errors = new System.Collections.Generic.List<string>();
      var lifetime = new LifetimeDefinition();
      // A separate lifetime, terminated right after Open, so only the errors from loading this
      // project are collected.
      myHost.Get<MsBuildErrorConsumers>().RegisterConsumer(lifetime.Lifetime, new VisitingConsumer(new TextVisitor(errors)));
      // Reading the missing file in the property function makes GenerateAssemblyInfo fail on the
      // file's sixth line, where the PropertyGroup opens. The reported text must name the file and
      // that line.
      var project = myFolder.Write("App/App.csproj", @"<Project DefaultTargets=""Build"">
  <PropertyGroup><Language>C#</Language></PropertyGroup>
  <ItemGroup><Compile Include=""Program.cs"" /></ItemGroup>
  <Target Name=""Build"" />
  <Target Name=""GenerateAssemblyInfo"">
    <PropertyGroup><Text>$([System.IO.File]::ReadAllText('missing.txt'))</Text></PropertyGroup>
  </Target>
</Project>");

      var app = Open(project).Projects.Cast<ProjectImpl>().Single();
      lifetime.Terminate();

      Assert.That(errors.Single(), Does.Contain("in file '" + project.FullPath + "' at (6:"));
      // The failed target does not cost the project its statically declared Compile item.
      Assert.That(Names(new ProjectFolderDescriptor("App", app.Location, app.Items)), Is.EqualTo(new[] {"Program.cs"}));
    }

    private sealed class TextVisitor : MsBuildLoaderErrorVisitorBase
    {
      private readonly System.Collections.Generic.List<string> myTexts;

      public TextVisitor(System.Collections.Generic.List<string> texts)
      {
        myTexts = texts;
      }

      /// <summary>
      /// Each visited error adds its presentable text, in visiting order.
      /// </summary>
      protected override void VisitError(IMsBuildLoaderError error) => myTexts.Add(error.PresentableText);
    }
  }
}
