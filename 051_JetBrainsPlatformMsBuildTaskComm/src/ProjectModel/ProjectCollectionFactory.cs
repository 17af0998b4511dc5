/*
 * Builds the ProjectCollection used for evaluation from a ToolsetContext. Unless the context asks
 * for the default collection, every toolset is removed. It is replaced by a placeholder "15.0"
 * toolset, whose private _defaultOverrideToolsVersion is set by reflection to the context's
 * version. A second toolset is built from the context's tools path and MSBuild path properties.
 */
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using JetBrains.Platform.MsBuildModel;
using JetBrains.Reflection;
using JetBrains.Util;
using Microsoft.Build.Evaluation;

namespace JetBrains.Platform.MsBuild.TaskCommon.ProjectModel
{
  public class ProjectCollectionFactory : IProjectCollectionFactory
  {
    readonly ToolsetContext myToolsetContext;

    public ProjectCollectionFactory(ToolsetContext toolsetContext)
    {
      myToolsetContext = toolsetContext;
    }

    public ProjectCollection Create()
    {
      var logger = JetBrains.Util.Logging.Logger.GetLogger("Core");
      var collection = new ProjectCollection();
      if (myToolsetContext.UseDefaultProjectCollection) return collection;

      collection.RemoveAllToolsets();
      var defaultToolset = new Toolset("15.0", "/", collection, null); // workaround for MSBUILD throwing when it cannot find default toolset
      try {
        // If setting the private field throws InvalidOperationException, the placeholder is not
        // added and only the context toolset follows.
        defaultToolset.SetDynamicFieldOrProperty("_defaultOverrideToolsVersion", myToolsetContext.ToolsVersion);
        collection.AddToolset(defaultToolset);
      } catch (System.InvalidOperationException e) {
        logger.Error(e, "ProjectColelctionFactory couldn't set default toolset override");
      }
      collection.AddToolset(CreateToolset(myToolsetContext, collection));

      // One toolset remains when the placeholder was skipped, or when the context's version is
      // also "15.0" and AddToolset replaced the placeholder; that toolset then becomes the
      // default.
      if (collection.Toolsets.Count == 1)
        collection.DefaultToolsVersion = collection.Toolsets.First().ToolsVersion;

      return collection;
    }

    private static Toolset CreateToolset([NotNull] ToolsetContext toolsetContext, [NotNull] ProjectCollection projectCollection)
    {
      var buildProperties = CreateBuildProperties(toolsetContext);
      return new Toolset(toolsetContext.ToolsVersion, toolsetContext.ToolsPath, buildProperties, projectCollection, null);
    }

    private static IDictionary<string, string> CreateBuildProperties(ToolsetContext toolsetContext)
    {
      // Each value is passed on as the context gives it, keyed by the MSBuild property name the
      // toolset exposes.
      var buildProperties = new Dictionary<string, string>
      {
        {"FrameworkSDKRoot", toolsetContext.FrameworkSDKRoot},
        {"MSBuildToolsRoot", toolsetContext.MsBuildToolsRoot},
        {"MSBuildFrameworkToolsPath", toolsetContext.MsBuildFrameworkToolsPath},
        {"MSBuildFrameworkToolsPath32", toolsetContext.MsBuildFrameworkToolsPath32},
        {"MSBuildRuntimeVersion", toolsetContext.MsBuildRuntimeVersion},
        {"SDK35ToolsPath", toolsetContext.Sdk35ToolsPath},
        {"SDK40ToolsPath", toolsetContext.Sdk40ToolsPath},
        {"MSBuildExtensionsPath", toolsetContext.MsBuildExtensionsPath},
        {"MSBuildExtensionsPath32", toolsetContext.MsBuildExtensionsPath32},
        {"MSBuildExtensionsPath64", toolsetContext.MsBuildExtensionsPath64}
      };
      return buildProperties;
    }
  }
}
