/*
 * Runs project-model updater tests against a new solution in a temporary folder, and builds the
 * project descriptors those tests feed to the updater. DoTest supplies the solution location, then
 * runs the test body inside ExecuteWithGold with the solution, its .sln path, the updater, the
 * test locator and the writer. Most descriptor factories follow one sequence. They normalise the
 * framework list through FixTargetFrameworkIds and build language-specific project properties.
 * Then they set the output name and output type for each framework, and wrap file properties from
 * the shell's ProjectFilePropertiesFactory into a ProjectDescriptor keyed by the parsed GUID.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using JetBrains.Annotations;
using JetBrains.Application;
using JetBrains.Application.Components;
using JetBrains.Application.platforms;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Build;
using JetBrains.ProjectModel.Impl;
using JetBrains.ProjectModel.Impl.Build;
using JetBrains.ProjectModel.impl;
using JetBrains.ProjectModel.Properties;
using JetBrains.ProjectModel.Properties.CSharp;
using JetBrains.ProjectModel.Properties.Common;
using JetBrains.ProjectModel.Properties.Flavours;
using JetBrains.ProjectModel.Properties.Managed;
using JetBrains.ProjectModel.Properties.VB;
using JetBrains.ProjectModel.Properties.WebSite;
using JetBrains.ProjectModel.Propoerties;
using JetBrains.ProjectModel.Search;
using JetBrains.ProjectModel.Update;
using JetBrains.TestFramework.ProjectModel;
using JetBrains.Util;
using JetBrains.Util.Dotnet.TargetFrameworkIds;
using NUnit.Framework;

namespace JetBrains.TestFramework.Projects
{
  /// <summary>
  /// Derived fixtures call DoTest or DoTestWithDefaultFindProject and use the Create*Descriptor
  /// helpers inside the action to describe the projects they add or change.
  /// </summary>
  public abstract class ProjectModelUpdaterTestBase : ProjectModelTestBase
  {
    /// <summary>
    /// The first lambda only decides where the solution lives; the second runs the test body once
    /// the solution exists, so every argument handed to the action belongs to that solution.
    /// </summary>
    protected void DoTest(Action<ISolution, FileSystemPath, IProjectModelUpdater, TestProjectModelLocator, TextWriter> action)
    {
      DoTestSolution(lifetime =>
          {
            // The cookie is registered with the lifetime so it is disposed when the test's
            // solution lifetime terminates, rather than living past the test.
            var temporaryDirectoryCookie = TemporaryDirectoryCookie.CreateFolder(UnitTestsRootTempFolder, "");
            lifetime.AddDispose(temporaryDirectoryCookie);
            // Gives <temp>/TestSolution/TestSolution.sln; only the TestSolution directory is
            // created here, not the .sln file itself.
            return SolutionLocation.CreateBySolutionFilePath(
              temporaryDirectoryCookie.Path.Combine("TestSolution").CreateDirectory().Combine("TestSolution.sln"));
          },
          (lifetime, solution) =>
          {
            ExecuteWithGold(writer =>
              {
                // Clearing first means the event dump starts empty when the action begins,
                // whatever was recorded while the solution was being set up.
                ClearEventDump();

                // The updater and locator are resolved from the solution's component container, so
                // the action works with the same instances the solution uses.
                action(solution, solution.SolutionFilePath, solution.GetComponent<IProjectModelUpdater>(),
                  solution.GetComponent<TestProjectModelLocator>(), writer);
              });
          });
    }

    /// <summary>
    /// Same as DoTest, but the locator's UseDefaultFindProject flag is forced on for the duration
    /// of the action.
    /// </summary>
    protected void DoTestWithDefaultFindProject(Action<ISolution, FileSystemPath, IProjectModelUpdater,
      TestProjectModelLocator, TextWriter> action)
    {
      DoTest((solution, path, updater, locator, writer) =>
        {
          // The previous value is captured so it can be put back afterwards.
          var useDefaultFindProject = locator.UseDefaultFindProject;

          locator.UseDefaultFindProject = true;
          try
          {
            action(solution, path, updater, locator, writer);
          }
          finally
          {
            // Restoring in finally keeps the flag from staying on after the action, even when the
            // action throws.
            locator.UseDefaultFindProject = useDefaultFindProject;
          }
        });
    }

    /// <summary>
    /// Normalises a framework list. Null, an empty array, or a single null element all become one
    /// .NET Framework 4.0 id. A list mixing nulls with real ids, such as {id, null}, throws. Any
    /// other array is returned itself, without copying. The single-null case lets the website
    /// helpers wrap an optional id in an array.
    /// </summary>
    [NotNull, InstantHandle]
    private static TargetFrameworkId[] FixTargetFrameworkIds([CanBeNull] params TargetFrameworkId[] targetFrameworkIds)
    {
      if (targetFrameworkIds == null || targetFrameworkIds.IsEmpty() ||
          (targetFrameworkIds.Length == 1 && targetFrameworkIds[0] == null))
      {
        return new[] {TargetFrameworkId.Create(FrameworkIdentifier.NetFramework, new Version(4, 0))};
      }

      if (targetFrameworkIds.Any(t => t == null))
      {
        throw new InvalidOperationException("Null in target framework list");
      }

      return targetFrameworkIds;
    }

    [NotNull]
    protected ProjectDescriptor CreateUnknownProjectDescriptor([NotNull] string projectGuid, [NotNull] FileSystemPath projectFilePath,
      params TargetFrameworkId[] targetFrameworkIds)
    {
      // Unknown projects skip the file-properties factory and use EmptyProjectFileProperties; new
      // Guid throws if projectGuid is not a parseable GUID string.
      var fixedTargetFrameworkIds = FixTargetFrameworkIds(targetFrameworkIds);

      var unknownProjectProperties = UnknownProjectPropertiesFactory.CreateUnknownProjectProperties(fixedTargetFrameworkIds);
      var projectFileProperties = new EmptyProjectFileProperties();
      var projectFileDescriptor = new ProjectFileDescriptor(null, projectFilePath, projectFileProperties);
      var projectDescriptor = ProjectDescriptor.CreateByProjectFile(new Guid(projectGuid), unknownProjectProperties, null, projectFileDescriptor, null);

      return projectDescriptor;
    }

    [NotNull]
    protected static ProjectDescriptor CreateSolutionFolderDescriptor([NotNull] string projectGuid, [NotNull] string solutionFolderName)
    {
      var properties = SolutionFolderProjectPropertiesFactory.CreateSolutionFolderProjectProperties();
      // Solution folders are created by name only; no file path or framework list is involved.
      var projectDescriptor = ProjectDescriptor.CreateByProjectName(new Guid(projectGuid), properties, null, solutionFolderName);

      return projectDescriptor;
    }

    [NotNull]
    protected ProjectDescriptor CreateCSharpWebsiteDescriptor([NotNull] string projectGuid, [NotNull] FileSystemPath websitePath, [CanBeNull] TargetFrameworkId targetFrameworkId = null, [CanBeNull] string customProjectName = null)
    {
      // The optional id is wrapped in a one-element array; null becomes the default 4.0 id. The
      // list then always has exactly one entry, so Single() below cannot fail.
      var fixedTargetFrameworkIds = FixTargetFrameworkIds(new TargetFrameworkId[] { targetFrameworkId });

      var projectProperties = WebSiteProjectPropertiesFactory.CreateWebSiteProjectProperties(fixedTargetFrameworkIds, ProjectLanguage.CSHARP, EmptyList<Guid>.Instance);
      IManagedProjectConfiguration configuration = projectProperties.TryGetConfiguration<IManagedProjectConfiguration>(fixedTargetFrameworkIds.Single());
      // The assertion fails the test with a readable message before the null configuration would
      // be dereferenced on the next line.
      Assert.IsNotNull(configuration, "C# configuration should not be null");
      configuration.OutputType = ProjectOutputType.WEB_SITE;
      // The project is identified by its folder location rather than a project file;
      // customProjectName may be null.
      var projectDescriptor = ProjectDescriptor.CreateByProjectLocation(new Guid(projectGuid), projectProperties, null, websitePath, customProjectName);

      return projectDescriptor;
    }

    [NotNull]
    protected ProjectDescriptor CreateVBWebsiteDescriptor([NotNull] string projectGuid, [NotNull] FileSystemPath websitePath, [CanBeNull] TargetFrameworkId targetFrameworkId = null, [CanBeNull] string customProjectName = null)
    {
      // Identical to the C# website helper apart from ProjectLanguage.VBASIC and the assertion
      // text.
      var fixedTargetFrameworkIds = FixTargetFrameworkIds(new TargetFrameworkId[] { targetFrameworkId });

      var projectProperties = WebSiteProjectPropertiesFactory.CreateWebSiteProjectProperties(fixedTargetFrameworkIds, ProjectLanguage.VBASIC, EmptyList<Guid>.Instance);
      IManagedProjectConfiguration configuration = projectProperties.TryGetConfiguration<IManagedProjectConfiguration>(fixedTargetFrameworkIds.Single());
      Assert.IsNotNull(configuration, "VB configuration should not be null");
      configuration.OutputType = ProjectOutputType.WEB_SITE;
      var projectDescriptor = ProjectDescriptor.CreateByProjectLocation(new Guid(projectGuid), projectProperties, null, websitePath, customProjectName);

      return projectDescriptor;
    }

    /// <summary>
    /// Asks the solution's detector for the project's frameworks. The second argument answers null
    /// for every input. The third supplies the default list, an empty array mapped by
    /// FixTargetFrameworkIds to .NET Framework 4.0.
    /// </summary>
    protected IReadOnlyCollection<TargetFrameworkId> GetTargetFrameworkIds([NotNull] ISolution solution, [NotNull] FileSystemPath projectPath)
    {
      var targetFrameworkIdDetector = solution.GetComponent<ITargetFrameworkIdDetector>();
      return targetFrameworkIdDetector.GetTargetFrameworkIds(projectPath, _ => null, () => FixTargetFrameworkIds(EmptyArray<TargetFrameworkId>.Instance));
    }

    [NotNull]
    protected ProjectDescriptor CreateCSharpProjectDescriptor([NotNull] string projectGuid, [NotNull] FileSystemPath projectFilePath,
      [NotNull] ISolution solution)
    {
      // Detects frameworks from the project file through the solution, then forwards them to the
      // params overload below.
      return CreateCSharpProjectDescriptor(projectGuid, projectFilePath,
        GetTargetFrameworkIds(solution, projectFilePath).ToArray());
    }

    [NotNull]
    protected ProjectDescriptor CreateOpenFolderProjectDescriptor([NotNull] string projectGuid,
      [NotNull] FileSystemPath projectFolderPath, [NotNull] ISolution solution)
    {
      // Detection is called with FileSystemPath.Empty rather than projectFolderPath; the folder
      // path is used only as the project location.
      return ProjectDescriptor.CreateByProjectLocation(Guid.Parse(projectGuid),
        OpenFolderProjectPropertiesFactory.CreateOpenFolderProjectProperties(EmptyList<Guid>.Instance,
          GetTargetFrameworkIds(solution, FileSystemPath.Empty)), null, projectFolderPath);
    }

    [NotNull]
    protected ProjectDescriptor CreateMiscFilesProjectDescriptor([NotNull] ISolution solution)
    {
      // Uses the fixed miscellaneous-files GUID and the solution directory, so callers pass only
      // the solution.
      return ProjectDescriptor.CreateByProjectLocation(SolutionElement.MiscellaneousFilesProjectGuid,
        new MiscFilesProjectProperties(), null, solution.SolutionDirectory, "Miscellaneous Files");
    }

    [NotNull]
    protected ProjectDescriptor CreateSharedProjectDescriptor([NotNull] string projectGuid,
      [NotNull] FileSystemPath projectFilePath, params TargetFrameworkId[] targetFrameworkIds)
    {
      // Null, empty or a single null input falls back to .NET Framework 4.0.
      var fixedTargetFrameworkIds = FixTargetFrameworkIds(targetFrameworkIds);

      var projectProperties = SharedProjectPropertiesFactory.CreateSharedProjectProperties(fixedTargetFrameworkIds);

      // The provider's result is used as returned, without the cast to ProjectFileProperties that
      // the C# and VB helpers apply.
      var provider = ShellInstance.GetComponent<ProjectFilePropertiesFactory>().CreateFilePropertiesProvider(projectProperties);
      var projectFileProperties = provider.CreateProjectFileProperties();
      var projectFileDescriptor = new ProjectFileDescriptor(null, projectFilePath, projectFileProperties);
      var projectDescriptor = ProjectDescriptor.CreateByProjectFile(new Guid(projectGuid), projectProperties, null, projectFileDescriptor, null);
      return projectDescriptor;
    }

    [NotNull]
    protected ProjectDescriptor CreateCSharpProjectDescriptor([NotNull] string projectGuid,
      [NotNull] FileSystemPath projectFilePath, [NotNull, ItemNotNull] params TargetFrameworkId[] targetFrameworkIds)
    {
      // With no ids passed, the project gets the single default 4.0 framework.
      var fixedTargetFrameworkIds = FixTargetFrameworkIds(targetFrameworkIds);

      var projectProperties = CSharpProjectPropertiesFactory.CreateCSharpProjectProperties(fixedTargetFrameworkIds);
      var buildSettings = projectProperties.BuildSettings as CSharpBuildSettings;
      Assert.IsNotNull(buildSettings, "C# build settings should not be null");
      // The output assembly is named after the project file, e.g. App.csproj gives App.
      buildSettings.OutputAssemblyName = projectFilePath.NameWithoutExtension;
      // Each framework has its own configuration, so output type is set once per id; two target
      // frameworks mean two iterations and two assertions.
      foreach (TargetFrameworkId frameworkId in fixedTargetFrameworkIds)
      {
        var configuration = projectProperties.TryGetConfiguration<IManagedProjectConfiguration>(frameworkId);
        Assert.IsNotNull(configuration, "C# configuration should not be null");
        configuration.OutputType = ProjectOutputType.CONSOLE_EXE;
      }

      var provider = ShellInstance.GetComponent<ProjectFilePropertiesFactory>().CreateFilePropertiesProvider(projectProperties);
      // The cast throws InvalidCastException if the provider returns some other
      // IProjectFileProperties implementation.
      var projectFileProperties = (ProjectFileProperties)provider.CreateProjectFileProperties();
      var projectFileDescriptor = new ProjectFileDescriptor(null, projectFilePath, projectFileProperties);
      var projectDescriptor = ProjectDescriptor.CreateByProjectFile(new Guid(projectGuid), projectProperties, null, projectFileDescriptor, null);
      return projectDescriptor;
    }

    [NotNull]
    protected ProjectDescriptor CreateCSharpMelbeTraProjectDescriptor([NotNull] string projectGuid,
      [NotNull] FileSystemPath projectFilePath)
    {
      // Builds CSharpProjectProperties directly with a fixed type GUID instead of through the
      // factory. The framework list is always the default 4.0 id, since an empty array is passed
      // to FixTargetFrameworkIds.
      var projectProperties = new CSharpProjectProperties(
        EmptyList<Guid>.InstanceList, new Guid("{6C100EF5-2F96-44F0-A1D5-D811E0422323}"), FixTargetFrameworkIds(EmptyArray<TargetFrameworkId>.Instance), null, null);
      var buildSettings = projectProperties.BuildSettings as CSharpBuildSettings;
      Assert.IsNotNull(buildSettings, "C# build settings should not be null");
      buildSettings.OutputAssemblyName = projectFilePath.NameWithoutExtension;
      // FixTargetFrameworkIds returns a new array on each empty call, but it holds the same single
      // default id passed to the constructor above.
      foreach (TargetFrameworkId frameworkId in FixTargetFrameworkIds(EmptyArray<TargetFrameworkId>.Instance))
      {
        var configuration = projectProperties.TryGetConfiguration<IManagedProjectConfiguration>(frameworkId);
        Assert.IsNotNull(configuration, "C# configuration should not be null");
        configuration.OutputType = ProjectOutputType.CONSOLE_EXE;
      }

      var provider = ShellInstance.GetComponent<ProjectFilePropertiesFactory>().CreateFilePropertiesProvider(projectProperties);
      var projectFileProperties = (ProjectFileProperties)provider.CreateProjectFileProperties();
      var projectFileDescriptor = new ProjectFileDescriptor(null, projectFilePath, projectFileProperties);
      var projectDescriptor = ProjectDescriptor.CreateByProjectFile(new Guid(projectGuid), projectProperties, null, projectFileDescriptor, null);
      return projectDescriptor;
    }

    [NotNull]
    protected ProjectDescriptor CreateVbProjectDescriptor([NotNull] string projectGuid, [NotNull] FileSystemPath projectFilePath)
    {
      // The VB descriptor takes no framework list; it always uses the default 4.0 id.
      var projectProperties = VBProjectPropertiesFactory.CreateVBProjectProperties(FixTargetFrameworkIds(EmptyArray<TargetFrameworkId>.Instance));
      var buildSettings = projectProperties.BuildSettings as VBBuildSettings;
      Assert.IsNotNull(buildSettings, "VB build settings should not be null");
      buildSettings.OutputAssemblyName = projectFilePath.NameWithoutExtension;
      // A single iteration, because the default list has one element.
      foreach (TargetFrameworkId frameworkId in FixTargetFrameworkIds(EmptyArray<TargetFrameworkId>.Instance))
      {
        var configuration = projectProperties.TryGetConfiguration<IManagedProjectConfiguration>(frameworkId);
        Assert.IsNotNull(configuration, "VB configuration should not be null");
        configuration.OutputType = ProjectOutputType.CONSOLE_EXE;
      }

      var provider = ShellInstance.GetComponent<ProjectFilePropertiesFactory>().CreateFilePropertiesProvider(projectProperties);
      var projectFileProperties = (ProjectFileProperties)provider.CreateProjectFileProperties();
      var projectFileDescriptor = new ProjectFileDescriptor(null, projectFilePath, projectFileProperties);
      var projectDescriptor = ProjectDescriptor.CreateByProjectFile(new Guid(projectGuid), projectProperties, null, projectFileDescriptor, null);
      return projectDescriptor;
    }

    [NotNull]
    protected IProjectDescriptor CreateCSharpProjectWithWebAppFlavourDescriptor([NotNull] string projectGuid,
      [NotNull] FileSystemPath projectFilePath, params TargetFrameworkId[] targetFrameworkIds)
    {
      var fixedTargetFrameworkIds = FixTargetFrameworkIds(targetFrameworkIds);

      // The web application flavour is passed to the factory, yet each configuration's output type
      // is still set to CONSOLE_EXE below.
      var projectProperties = CSharpProjectPropertiesFactory.CreateCSharpProjectProperties(fixedTargetFrameworkIds, WebApplicationFlavor.WebApplicationProject);
      var buildSettings = projectProperties.BuildSettings as CSharpBuildSettings;
      Assert.IsNotNull(buildSettings, "C# build settings should not be null");
      buildSettings.OutputAssemblyName = projectFilePath.NameWithoutExtension;
      foreach (var frameworkId in fixedTargetFrameworkIds)
      {
        var configuration = projectProperties.TryGetConfiguration<IManagedProjectConfiguration>(frameworkId);
        Assert.IsNotNull(configuration, "C# configuration should not be null");
        configuration.OutputType = ProjectOutputType.CONSOLE_EXE;
      }

      var provider = ShellInstance.GetComponent<ProjectFilePropertiesFactory>().CreateFilePropertiesProvider(projectProperties);
      var projectFileProperties = (ProjectFileProperties)provider.CreateProjectFileProperties();
      var projectFileDescriptor = new ProjectFileDescriptor(null, projectFilePath, projectFileProperties);
      var projectDescriptor = ProjectDescriptor.CreateByProjectFile(new Guid(projectGuid), projectProperties, null, projectFileDescriptor, null);
      return projectDescriptor;
    }

    [NotNull]
    protected IProjectDescriptor CreateVbProjectWithWebAppFlavourDescriptor([NotNull] string projectGuid,
      [NotNull] FileSystemPath projectFilePath, params TargetFrameworkId[] targetFrameworkIds)
    {
      var fixedTargetFrameworkIds = FixTargetFrameworkIds(targetFrameworkIds);

      // VB counterpart of the flavoured C# helper, using VBBuildSettings and the same
      // per-framework output type.
      var projectProperties = VBProjectPropertiesFactory.CreateVBProjectProperties(fixedTargetFrameworkIds, WebApplicationFlavor.WebApplicationProject);
      var buildSettings = projectProperties.BuildSettings as VBBuildSettings;
      Assert.IsNotNull(buildSettings, "VB build settings should not be null");
      buildSettings.OutputAssemblyName = projectFilePath.NameWithoutExtension;
      foreach (TargetFrameworkId frameworkId in fixedTargetFrameworkIds)
      {
        var configuration = projectProperties.TryGetConfiguration<IManagedProjectConfiguration>(frameworkId);
        Assert.IsNotNull(configuration, "VB configuration should not be null");
        configuration.OutputType = ProjectOutputType.CONSOLE_EXE;
      }

      var provider = ShellInstance.GetComponent<ProjectFilePropertiesFactory>().CreateFilePropertiesProvider(projectProperties);
      var projectFileProperties = (ProjectFileProperties) provider.CreateProjectFileProperties();
      var projectFileDescriptor = new ProjectFileDescriptor(null, projectFilePath, projectFileProperties);
      var projectDescriptor = ProjectDescriptor.CreateByProjectFile(new Guid(projectGuid), projectProperties, null, projectFileDescriptor, null);
      return projectDescriptor;
    }

    /// <summary>
    /// Creates file properties for an item in the given project, with the build action set for
    /// every active target framework. The extras callback runs last, so it can override anything
    /// set here. For example, a project active for two frameworks gets SetBuildAction twice.
    /// </summary>
    [NotNull]
    protected ProjectFileProperties CreateProjectFileProperties([NotNull] IProjectDescriptor projectDescriptor, BuildAction buildAction, [CanBeNull] Action<ProjectFileProperties> extras = null)
    {
      var provider = ShellInstance.GetComponent<ProjectFilePropertiesFactory>().CreateFilePropertiesProvider(projectDescriptor.ProjectProperties);
      var projectFileProperties = (ProjectFileProperties)provider.CreateProjectFileProperties();

      // Active configurations drive the loop, so frameworks that are not active keep the
      // provider's default build action.
      foreach (var frameworkId in projectDescriptor.ProjectProperties.ActiveConfigurations.TargetFrameworkIds)
      {
        projectFileProperties.SetBuildAction(buildAction, frameworkId);
      }

      // extras is optional; when null the properties are returned with only the build actions
      // applied.
      if (extras != null)
        extras(projectFileProperties);

      return projectFileProperties;
    }
  }
}
