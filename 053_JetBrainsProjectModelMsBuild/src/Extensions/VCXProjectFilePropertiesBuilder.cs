/*
 * Fills per-file properties for VCX projects. ClCompile items get compiler settings read from
 * their metadata through VCXCompilerToolPropertiesProcessor, and every other item is marked as
 * having no compiler tool.
 */
using JetBrains.Metadata.Utils;
using JetBrains.ProjectModel.MsBuild.Extensions;
using JetBrains.ProjectModel.Properties;
using JetBrains.ProjectModel.Properties.VCXProj;
using JetBrains.Util;
using Microsoft.Build.Execution;

namespace JetBrains.ProjectModel.MsBuild.src.Extensions
{
  [ProjectModelExtension]
  internal class VCXProjectFilePropertiesBuilder : MsBuildProjectFilePropertiesBuilderBase
  {
    private const string ClCompileItemDefinition = @"ClCompile";

    public override bool IsApplicable(IProjectProperties projectProperties)
    {
      return projectProperties is VCXProjectProperties;
    }

    public override bool BuildProjectFileProperties(IProjectFileProperties projectFileProperties, ProjectItemInstance itemInstance)
    {
      // This is a direct cast that assumes the file properties are VCProjectFileProperties.
      // IsApplicable checks only the project properties, so any other type throws
      // InvalidCastException here.
      var vcxProperties = (VCProjectFileProperties) projectFileProperties;
      
      // String == is ordinal and case-sensitive, so only the exact item type "ClCompile" gets
      // compiler settings.
      if (itemInstance.ItemType == ClCompileItemDefinition)
      {
        vcxProperties.HasCompilerTool = true;
        VCXCompilerToolPropertiesProcessor.ProcessCompilerToolProperties(
          itemInstance, vcxProperties.Properties, EvaluatedValue);
      }
      else
      {
        vcxProperties.HasCompilerTool = false;
      }
      
      return base.BuildProjectFileProperties(projectFileProperties, itemInstance);
    }

    /// <summary>
    /// Missing metadata becomes "" instead of null. The processor's parsers need this because they
    /// call Equals on the value.
    /// </summary>
    private static string EvaluatedValue(ProjectItemInstance projectItemDefinition, string name)
    {
      var metadata = projectItemDefinition.GetMetadata(name);
      return metadata == null ? "" : metadata.EvaluatedValue;
    }
  }
}
