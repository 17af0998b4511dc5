/*
 * Reports the VB project type GUID for instances whose Language property is exactly "VB",
 * case-sensitive, and Guid.Empty for all others.
 */
using System;
using JetBrains.Application;
using JetBrains.ProjectModel.Properties.VB;
using Microsoft.Build.Execution;

namespace JetBrains.ProjectModel.MsBuild.Extensions
{
	[ShellComponent]
	class VBProjectTypeGuidProvider : IMsBuildProjectTypeGuidProvider
	{
		public Guid TryGetProjectTypeGuid(ProjectInstance projectInstance)
		{
			if (projectInstance.GetPropertyValue("Language") == "VB")
				return VBProjectPropertiesFactory.VBProjectTypeGuid;
			return Guid.Empty;
		}
	}
}
