// Stand-in for the platform's configuration of a managed project: the settings that differ between configurations.
using System.Collections.Generic;
using JetBrains.Util;

namespace JetBrains.ProjectModel.Properties.Managed
{
  public abstract class ManagedProjectConfigurationBase : IManagedProjectConfiguration
  {
    public string Name { get; set; }

    public string DefineConstants { get; set; }

    public string DocumentationFile { get; set; }

    public bool GenerateSerializationAssemblies { get; set; }

    public bool Optimize { get; set; }

    public string NoWarn { get; set; }

    public bool RegisterForCOMInterop { get; set; }

    public string RelativeIntermediateDirectory { get; set; }

    public string RelativeOutputDirectory { get; private set; }

    public bool TreatWarningsAsErrors { get; set; }

    public int WarningLevel { get; set; }

    /// <summary>The values of the MSBuild properties that were asked for (ProjectPropertiesRequests).</summary>
    public IDictionary<string, string> PropertiesCollection { get; set; }

    /// <summary>Keeps the output folder relative to the project's folder; an absolute one is made relative.</summary>
    public void SetRelativeOutputDirectory(string path, FileSystemPath projectFolder)
    {
      var parsed = FileSystemPath.TryParse(path);
      RelativeOutputDirectory = !parsed.IsEmpty && parsed.IsAbsolute ? parsed.ConvertToRelativePath(projectFolder).FullPath : path;
    }
  }
}
