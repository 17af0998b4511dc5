/*
 * Copies Visual Basic settings from the evaluated MSBuild properties into the VB configuration and
 * build settings objects before the shared managed properties are filled by the base builder. It
 * applies only to VBProjectProperties that the base builder also accepts. The VB-specific values
 * are set first, the base call runs next, and the imported namespaces are set last from the
 * project's Import items.
 */
using System.Linq;
using JetBrains.ProjectModel.Build;
using JetBrains.ProjectModel.Impl.Build;
using JetBrains.ProjectModel.MSBuild;
using JetBrains.ProjectModel.Properties;
using JetBrains.ProjectModel.Properties.Managed;
using JetBrains.ProjectModel.Properties.VB;
using Microsoft.Build.Execution;
using JetBrains.Util;

namespace JetBrains.ProjectModel.MsBuild.Extensions
{
	[ProjectModelExtension]
	public class VBProjectPropertiesBuilder : ManagedProjectPropertiesBuilder
	{
		public VBProjectPropertiesBuilder(ProjectPropertiesRequests projectPropertiesRequests)
			: base(projectPropertiesRequests)
		{
		}

		public override bool IsApplicable(IProjectProperties projectProperties)
		{
			return (projectProperties is VBProjectProperties) && base.IsApplicable(projectProperties);
		}

		protected override void BuildProjectProperties(ProjectInstance projectInstance, ManagedProjectBuildSettings managedProjectBuildSettings, ManagedProjectConfigurationBase managedProjectConfiguration)
		{
			// These casts assume the base builder passes VB-typed objects, which IsApplicable
			// makes likely by accepting only VB project properties.
			var projectConfiguration = (VBProjectConfiguration) managedProjectConfiguration;
			var configuration = (VBBuildSettings) managedProjectBuildSettings;
			// When the property is missing or not a boolean, ToBool gives null and the existing
			// value is kept.
			projectConfiguration.DefineDebug = projectInstance.GetPropertyValue("DefineDebug").ToBool() ?? projectConfiguration.DefineDebug;
			projectConfiguration.DefineTrace = projectInstance.GetPropertyValue("DefineTrace").ToBool() ?? projectConfiguration.DefineTrace;
			projectConfiguration.DebugType = MSBuildProjectUtil.GetDebugType(projectInstance.GetPropertyValue("DebugSymbols"));
			projectConfiguration.Platform = projectInstance.GetPropertyValue("Platform");
			configuration.ApplicationType = projectInstance.GetPropertyValue("MyType");
			configuration.OptionExplicit = projectInstance.GetPropertyValue("OptionExplicit").ToEnumSafe<OptionExplicit>();
			configuration.OptionStrict = projectInstance.GetPropertyValue("OptionStrict").ToEnumSafe<OptionStrict>();
			configuration.OptionCompare = projectInstance.GetPropertyValue("OptionCompare").ToEnumSafe<OptionCompare>();
			configuration.OptionInfer = projectInstance.GetPropertyValue("OptionInfer").ToEnumSafe<OptionInfer>();
			base.BuildProjectProperties(projectInstance, managedProjectBuildSettings, managedProjectConfiguration);
			// Each Import item's evaluated include is one namespace; empty includes are dropped.
			configuration.ImportedNamespaces = projectInstance.GetItems("Import").Select(instance => instance.EvaluatedInclude).Where(s => !string.IsNullOrEmpty(s)).ToArray();
		}
	}
}
