/*
 * Fills a C++ project configuration from an evaluated MSBuild project instance.
 * BuildProjectProperties casts the configuration to VCXProjectConfiguration and maps the string
 * properties ConfigurationType, UseOfAtl, UseOfMfc and CLRSupport to enums through switch helpers
 * that fall back to NotSet or None. It copies the toolset, Android API level, executable path and
 * include path as they are, and reads compiler options from the ClCompile item definition. It then
 * runs the managed base builder and finally sets the output assembly name from TargetName when
 * that is set.
 */
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Impl.Build;
using JetBrains.ProjectModel.Properties;
using JetBrains.ProjectModel.Properties.Managed;
using JetBrains.ProjectModel.Properties.VCXProj;
using JetBrains.Util;
using JetBrains.Util.Logging;
using Microsoft.Build.Execution;

namespace JetBrains.ProjectModel.MsBuild.Extensions
{
  [ProjectModelExtension]
  public class VCXProjectPropertiesBuilder : ManagedProjectPropertiesBuilder
  {
    private const string ConfigurationTypeProperty = "ConfigurationType";
    private const string CLRSupportProperty = "CLRSupport";
    private const string UseOfAtlProperty = "UseOfAtl";
    private const string UseOfMfcProperty = "UseOfMfc";
    private const string IncludePathProperty = "IncludePath";

    private const string ConfigurationAndroidApiLevel = "AndroidApiLevel";
    private const string ConfigurationExecutablePath = "ExecutablePath";
    private const string ConfigurationPlatformToolset = "PlatformToolset";

    private const string ClCompileItemDefinition = "ClCompile";

    public VCXProjectPropertiesBuilder(ProjectPropertiesRequests projectPropertiesRequests) : base(projectPropertiesRequests)
    {
    }

    public override bool IsApplicable(IProjectProperties projectProperties)
    {
      return projectProperties is VCXProjectProperties && base.IsApplicable(projectProperties);
    }

    protected override void BuildProjectProperties(ProjectInstance projectInstance,
      ManagedProjectBuildSettings managedProjectBuildSettings, ManagedProjectConfigurationBase managedProjectConfiguration)
    {
      // Direct cast: a configuration of any other type throws InvalidCastException here.
      var vcConfiguration = (VCXProjectConfiguration)managedProjectConfiguration;
      vcConfiguration.ConfigurationType = GetConfigurationType(projectInstance.GetPropertyValue(ConfigurationTypeProperty));
      vcConfiguration.UseOfAtl = GetUseOfAtl(projectInstance.GetPropertyValue(UseOfAtlProperty));
      vcConfiguration.UseOfMfc = GetUseOfMfc(projectInstance.GetPropertyValue(UseOfMfcProperty));

      vcConfiguration.PlatformToolset = projectInstance.GetPropertyValue(ConfigurationPlatformToolset);
      vcConfiguration.AndroidApiLevel = projectInstance.GetPropertyValue(ConfigurationAndroidApiLevel);
      vcConfiguration.ExecutablePath = projectInstance.GetPropertyValue(ConfigurationExecutablePath);

      var compilerProperties = vcConfiguration.Properties;
      compilerProperties.CompileAsManagedOptions = GetClrSupport(projectInstance.GetPropertyValue(CLRSupportProperty));
      compilerProperties.FullIncludePath = projectInstance.GetPropertyValue(IncludePathProperty);
      ProjectItemDefinitionInstance itemDefinition;
      // Without a ClCompile item definition the compiler tool options are not read, and only the
      // include path and managed options above are set.
      if (projectInstance.ItemDefinitions.TryGetValue(ClCompileItemDefinition, out itemDefinition))
      {
        // EvaluatedValue is passed as the metadata reader, so metadata missing from the definition
        // reads as an empty string rather than null.
        VCXCompilerToolPropertiesProcessor.ProcessCompilerToolProperties(itemDefinition, compilerProperties, EvaluatedValue);
      }
      // Copied after ClCompile processing so the defines include the preprocessor definitions just
      // read from the item definition.
      vcConfiguration.DefineConstants = compilerProperties.PreprocessorDefinitions;
      // Runs after the C++ fields are filled; the TargetName check comes after it so a non-empty
      // TargetName is the last value written to OutputAssemblyName.
      base.BuildProjectProperties(projectInstance, managedProjectBuildSettings, managedProjectConfiguration);

      // Example: TargetName "engine" sets OutputAssemblyName to "engine"; an empty TargetName
      // leaves the name the base builder produced.
      var targetName = projectInstance.GetPropertyValue("TargetName");
      if (!string.IsNullOrEmpty(targetName))
      {
        managedProjectBuildSettings.OutputAssemblyName = targetName;
      }
    }

    /// <summary>
    /// Returns the evaluated value of the named metadata, or an empty string when the item
    /// definition has no such metadata.
    /// </summary>
    private static string EvaluatedValue(ProjectItemDefinitionInstance projectItemDefinition, string name)
    {
      var value = projectItemDefinition.GetMetadata(name);
      return value == null ? "" : value.EvaluatedValue;
    }

    /// <summary>
    /// The match is exact and case-sensitive, so "dynamic", empty or any other text maps to NotSet.
    /// </summary>
    private UseOfATL GetUseOfAtl(string value)
    {
      switch (value)
      {
        case "Dynamic":
          return UseOfATL.Dynamic;
        case "Static":
          return UseOfATL.Static;
      }
      return UseOfATL.NotSet;
    }

    /// <summary>
    /// Anything other than "Dynamic" or "Static", including "StdWin" and empty, maps to NotSet.
    /// </summary>
    private UseOfMfc GetUseOfMfc(string value)
    {
      switch (value)
      {
        case "Dynamic":
          return UseOfMfc.Dynamic;
        case "Static":
          return UseOfMfc.Static;
      }

      return UseOfMfc.NotSet;
    }


    /// <summary>
    /// Maps the CLRSupport string to a compile-as-managed option; "true" means ManagedExtensions,
    /// and anything unmatched, such as "false" or empty, gives None.
    /// </summary>
    private VCXCompileAsManagedOptions GetClrSupport(string clrSupport)
    {
      switch (clrSupport)
      {
        case "Safe":
          return VCXCompileAsManagedOptions.SafeMSIL;
        case "Pure":
          return VCXCompileAsManagedOptions.PureMSIL;
        case "true":
          return VCXCompileAsManagedOptions.ManagedExtensions;
        case "OldSyntax":
          return VCXCompileAsManagedOptions.BackwardsCompatibleManaged;
        default:
          return VCXCompileAsManagedOptions.None;
      }
    }

    private ConfigurationTypes GetConfigurationType(string configurationTypeValue)
    {
      switch (configurationTypeValue)
      {
        case "Application":
          return ConfigurationTypes.Application;
        case "DynamicLibrary":
          return ConfigurationTypes.DynamicLibrary;
        case "Generic":
          return ConfigurationTypes.Generic;
        case "StaticLibrary":
          return ConfigurationTypes.StaticLibrary;
      }

      // An empty value means unset and is not logged; any other unknown value, for example
      // "Makefile", is logged and still maps to NotSet.
      if (!configurationTypeValue.IsNullOrEmpty())
      {
        Logger.LogMessage("Unknown configuration type: {0}", configurationTypeValue);
      }

      return ConfigurationTypes.NotSet;
    }
  }
}
