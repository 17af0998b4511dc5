/*
 * Extension helpers over MSBuild projects for output paths and loading. GetProjectOutput evaluates
 * the project through the BuildManager and builds the output file path from AssemblyName,
 * OutputType and OutputPath. LoadProject wraps ProjectCollection.LoadProject and reports the
 * result through callbacks plus a success flag.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using Microsoft.Build.Evaluation;
using Microsoft.Build.Exceptions;
using Microsoft.Build.Execution;
using JetBrains.ProjectModel.MSBuild;
using JetBrains.Util;
using JetBrains.Util.Logging;


namespace JetBrains.ProjectModel.MsBuild.Internal
{
  internal static class MsBuildProjectExtensions
  {
    [NotNull]
    public static FileSystemPath GetProjectOutput(this Project project, FileSystemPath baseLocation, BuildManager buildManager)
    {
      var projectInstance = buildManager.GetProjectInstanceForBuild(project);
      var name = projectInstance.GetPropertyValue("AssemblyName");
      var outputType = MSBuildProjectUtil.GetOutputType(projectInstance.GetPropertyValue("OutputType"));
      var outputLocation = projectInstance.GetPropertyValue("OutputPath");
      // Output types other than the ones listed get no extension, leaving the bare assembly name.
      switch (outputType)
      {
        case ProjectOutputType.CONSOLE_EXE:
        case ProjectOutputType.WIN_EXE:
          name += ".exe";
          break;
        case ProjectOutputType.LIBRARY:
          name += ".dll";
          break;
        case ProjectOutputType.WINMDOBJ:
          name += ".winmd";
          break;
      }
      // E.g. base C:\Sln\P, OutputPath bin\Debug\ and a library named Foo give
      // C:\Sln\P\bin\Debug\Foo.dll.
      return baseLocation.Combine(outputLocation).Combine(name);
    }

    internal static bool LoadProject(this ProjectCollection projectCollection, FileSystemPath path,
                                     [InstantHandle] Action<Project> projectLoaded,
                                     [InstantHandle] Action<InvalidProjectFileException> loadError,
                                     IDictionary<string, string> globalProperties = null,
                                     string toolsVersion = null)
    {
      try
      {
        var project = projectCollection.LoadProject(path.FullPath, globalProperties, toolsVersion);
        // Runs only after a successful load; the callback is wrapped in Logger.Catch rather than
        // called directly.
        Logger.Catch(() => projectLoaded(project));
        return true;
      }
      catch (InvalidProjectFileException exception)
      {
        // Only project-file errors become a false result; other exceptions from LoadProject
        // propagate to the caller.
        loadError(exception);
      }
      return false;
    }
  }
}
