/*
 * Fills project-model settings from evaluated MSBuild properties and item metadata.
 * ManagedProjectPropertiesBuilder writes properties shared by managed projects into the build
 * settings and into every active configuration; CSharpProjectPropertiesBuilder first sets C#-only
 * options and then calls the base for the shared ones. A separate provider names the C# project
 * type GUID from the Language property. MsBuildProjectFilePropertiesBuilderImpl copies per-item
 * metadata such as custom tool and dependency info onto C# and VB project file properties. Typed
 * values are assigned only when the text parses, so missing or malformed properties leave existing
 * values untouched.
 */
using System;
using System.Linq;
using Microsoft.Build.Execution;
using JetBrains.Application;
using JetBrains.Metadata.Reader.API;
using JetBrains.ProjectModel.Impl.Build;
using JetBrains.ProjectModel.MSBuild;
using JetBrains.ProjectModel.MsBuild.Internal;
using JetBrains.ProjectModel.Properties;
using JetBrains.ProjectModel.Properties.CSharp;
using JetBrains.ProjectModel.Properties.Managed;
using JetBrains.ProjectModel.Properties.VB;
using JetBrains.Util;


namespace JetBrains.ProjectModel.MsBuild.Extensions
{
  [ProjectModelExtension]
  public class ManagedProjectPropertiesBuilder : IMsBuildProjectPropertiesBuilder
  {
    private readonly ProjectPropertiesRequests myProjectPropertiesRequests;

    public ManagedProjectPropertiesBuilder(ProjectPropertiesRequests projectPropertiesRequests)
    {
      myProjectPropertiesRequests = projectPropertiesRequests;
    }

    /// <summary>
    /// Needs both managed build settings and at least one active managed configuration; with none,
    /// the builder has nothing to fill.
    /// </summary>
    public virtual bool IsApplicable(IProjectProperties projectProperties)
    {
      return projectProperties.BuildSettings is IManagedProjectBuildSettings &&
             projectProperties.GetActiveConfigurations<IManagedProjectConfiguration>().Any();
    }

    public void BuildProjectProperties(ProjectInstance projectInstance, IProjectProperties projectProperties)
    {
      // Requires the concrete ManagedProjectBuildSettings type; anything else makes the whole call
      // a no-op.
      var managedProjectBuildSettings = projectProperties.BuildSettings as ManagedProjectBuildSettings;
      if (managedProjectBuildSettings == null) return;

      // The build settings are rewritten once per active configuration from the same project
      // instance, so every pass writes the same values there.
      foreach (var configurationSettings in projectProperties.GetActiveConfigurations<ManagedProjectConfigurationBase>())
        BuildProjectProperties(projectInstance, managedProjectBuildSettings, configurationSettings);
    }

    protected virtual void BuildProjectProperties(ProjectInstance projectInstance,
      ManagedProjectBuildSettings buildSettings, ManagedProjectConfigurationBase configurationSettings)
    {
      var projectDirPath = FileSystemPath.TryParse(projectInstance.Directory);

      buildSettings.ApplicationType = projectInstance.GetPropertyValue("MyType");
      buildSettings.DefaultNamespace = projectInstance.GetPropertyValue("RootNamespace");
      buildSettings.PlatformTarget = projectInstance.GetPropertyValue("PlatformTarget");
      // Imported namespaces are always reset to empty rather than read from the project.
      buildSettings.ImportedNamespaces = EmptyArray<string>.Instance;
      buildSettings.OutputAssemblyName = projectInstance.GetPropertyValue("AssemblyName");
      buildSettings.OutputType = MSBuildProjectUtil.GetOutputType(projectInstance.GetPropertyValue("OutputType"));

      // A value already present wins; MSBuild's DefineConstants only fills an empty slot.
      if (configurationSettings.DefineConstants.IsNullOrEmpty())
        configurationSettings.DefineConstants = projectInstance.GetPropertyValue("DefineConstants");

      configurationSettings.DocumentationFile = projectInstance.GetPropertyValue("DocumentationFile");
      // Exact, case-sensitive match: "On" gives true, while "Auto", "Off" or "on" give false.
      configurationSettings.GenerateSerializationAssemblies =
        projectInstance.GetPropertyValue("GenerateSerializationAssemblies") == "On";
      configurationSettings.Name = projectInstance.GetPropertyValue("Configuration");

      // Shared by all the bool parses below; each field is assigned only when its own parse
      // succeeds, so an empty property keeps the old value.
      bool boolValue;
      if (bool.TryParse(projectInstance.GetPropertyValue("Optimize"), out boolValue))
        configurationSettings.Optimize = boolValue;

      configurationSettings.NoWarn = projectInstance.GetPropertyValue("NoWarn");

      if (bool.TryParse(projectInstance.GetPropertyValue("RegisterForComInterop"), out boolValue))
        configurationSettings.RegisterForCOMInterop = boolValue;

      {
        var relativePath = projectInstance.GetPropertyValue("IntermediateOutputPath");
        var path = FileSystemPath.TryParse(relativePath);
        if (!FileSystemPathEx.IsNullOrEmpty(path))
        {
          // Absolute paths are made relative to the project directory, e.g. project dir C:\P and
          // C:\P\obj\Debug become obj\Debug; relative values are stored as written.
          if (path.IsAbsolute)
            relativePath = path.ConvertToRelativePath(projectDirPath).FullPath;
          configurationSettings.RelativeIntermediateDirectory = relativePath;
        }
      }
      {
        var relativePath = projectInstance.GetPropertyValue("OutputPath");
        configurationSettings.SetRelativeOutputDirectory(relativePath, projectDirPath);
      }
      if (bool.TryParse(projectInstance.GetPropertyValue("TreatWarningsAsErrors"), out boolValue))
        configurationSettings.TreatWarningsAsErrors = boolValue;

      int intValue;
      if (int.TryParse(projectInstance.GetPropertyValue("WarningLevel"), out intValue))
        configurationSettings.WarningLevel = intValue;

      // Holds only the properties other components asked for, keyed by the requested name.
      var propertiesDictionary = new System.Collections.Generic.Dictionary<string, string>();

      foreach (string property in myProjectPropertiesRequests.RequestedProperties)
      {
        var propertyValue = projectInstance.GetPropertyValue(property);
        // Empty values are skipped, so an unset property is absent from the dictionary rather than
        // mapped to "".
        if (propertyValue != null && !string.IsNullOrEmpty(propertyValue))
          propertiesDictionary.Add(property, propertyValue);
      }
      configurationSettings.PropertiesCollection = propertiesDictionary;
    }
  }

  [ProjectModelExtension]
  public class CSharpProjectPropertiesBuilder : ManagedProjectPropertiesBuilder
  {
    public CSharpProjectPropertiesBuilder(ProjectPropertiesRequests projectPropertiesRequests)
      : base(projectPropertiesRequests)
    {}

    public override bool IsApplicable(IProjectProperties projectProperties)
    {
      // Narrows the base test to C# projects, so VB and other managed projects fall through to
      // other builders.
      return (projectProperties is CSharpProjectProperties) && base.IsApplicable(projectProperties);
    }

    protected override void BuildProjectProperties(ProjectInstance projectInstance,
      ManagedProjectBuildSettings managedProjectBuildSettings, ManagedProjectConfigurationBase managedProjectConfiguration)
    {
      // Precondition: IsApplicable has restricted this to C# projects; another configuration type
      // makes this cast throw InvalidCastException.
      var cs = (CSharpProjectConfiguration) managedProjectConfiguration;

      bool boolValue;
      if (bool.TryParse(projectInstance.GetPropertyValue("AllowUnsafeBlocks"), out boolValue))
        cs.AllowUnsafeCode = boolValue;

      uint uintValue;
      // Default uint parsing accepts plain decimal digits only; any other text leaves BaseAddress,
      // and likewise FileAlignment, unchanged.
      if (uint.TryParse(projectInstance.GetPropertyValue("BaseAddress"), out uintValue))
        cs.BaseAddress = uintValue;

      if (bool.TryParse(projectInstance.GetPropertyValue("CheckForOverflowUnderflow"), out boolValue))
        cs.CheckForOverflowUnderflow = boolValue;

      if (uint.TryParse(projectInstance.GetPropertyValue("FileAlignment"), out uintValue))
        cs.FileAlignment = uintValue;

      if (bool.TryParse(projectInstance.GetPropertyValue("DebugSymbols"), out boolValue))
        cs.DebugSymbols = boolValue;

      // Always forced to the latest version, whatever the project declares.
      cs.LanguageVersion = VSCSharpLanguageVersion.LATEST;

      cs.WarningsAsErrors = projectInstance.GetPropertyValue("WarningsAsErrors");

      if (bool.TryParse(projectInstance.GetPropertyValue("NoStdLib"), out boolValue))
        cs.NoStdLibProperty = boolValue;

      // Shared managed settings are filled after the C#-only ones, on the same configuration
      // object.
      base.BuildProjectProperties(projectInstance, managedProjectBuildSettings, managedProjectConfiguration);
    }
  }

  [ShellComponent]
  class CSharpProjectTypeGuidProvider : IMsBuildProjectTypeGuidProvider
  {
    public Guid TryGetProjectTypeGuid(ProjectInstance projectInstance)
    {
      // Exact match on "C#"; any other language yields Guid.Empty, meaning this provider doesn't
      // recognize the project.
      return projectInstance.GetPropertyValue("Language") == "C#"
               ? CSharpProjectPropertiesFactory.CSharpProjectTypeGuid
               : Guid.Empty;
    }
  }

  [ProjectModelExtension]
  internal sealed class MsBuildProjectFilePropertiesBuilderImpl : MsBuildProjectFilePropertiesBuilderBase
  {
    public override bool IsApplicable(IProjectProperties projectProperties)
    {
      return projectProperties is CSharpProjectProperties || projectProperties is VBProjectProperties;
    }

    public override bool BuildProjectFileProperties(IProjectFileProperties projectFileProperties,
                                                    ProjectItemInstance itemInstance)
    {
      // Assumes the concrete ProjectFileProperties type; another implementation makes the cast
      // throw.
      var managedProject = (ProjectFileProperties)projectFileProperties;
      foreach (var metadata in itemInstance.Metadata)
      {
        // Metadata names not listed here are ignored; the base builder then handles the item as
        // well.
        switch (metadata.Name)
        {
          case "Generator":
            managedProject.CustomTool = metadata.EvaluatedValue;
            break;
          case "LastGenOutput":
            managedProject.CustomToolOutput = metadata.EvaluatedValue;
            break;
          case "CustomToolNamespace":
            managedProject.CustomToolNamespace = metadata.EvaluatedValue;
            break;
          case "DependentUpon":
            managedProject.DependsUponName = metadata.EvaluatedValue;
            break;
          case "SubType":
            managedProject.SubType = GetSubtype(metadata.EvaluatedValue);
            break;
          case "IsDesignTimeBuildInput":
            // Case-insensitive: "True" or "TRUE" give true, and any other text, "yes" included,
            // gives false.
            managedProject.IsDesignTimeBuildInput = string.Compare(
              metadata.EvaluatedValue, "true", StringComparison.OrdinalIgnoreCase) == 0;
            break;
        }
      }
      return base.BuildProjectFileProperties(projectFileProperties, itemInstance);
    }

    /// <summary>
    /// Matching is case-sensitive, so "code" or an unknown subtype map to DEFAULT.
    /// </summary>
    private ItemSubType GetSubtype(string evaluatedValue)
    {
      switch (evaluatedValue)
      {
        case "Code":
          return ItemSubType.CODE;
        case "Component":
          return ItemSubType.COMPONENT;
        case "Designer":
          return ItemSubType.DESIGNER;
        case "Form":
          return ItemSubType.FORM;
        case "UserControl":
          return ItemSubType.USERCONTROL;
      }
      return ItemSubType.DEFAULT;
    }
  }  
}
