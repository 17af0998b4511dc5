/*
 * Reference builder for Visual Basic projects; it uses the shared reference collection and changes
 * only the implicit library step. Microsoft.VisualBasic is added in every case, while mscorlib and
 * System.dll are added only when NoStdLib is not set. Every addition is skipped when a reference
 * with the same file name already exists.
 */
using System.Collections.Generic;
using JetBrains.Application;
using JetBrains.Application.platforms;
using JetBrains.ProjectModel.MsBuild.Diagnostics;
using JetBrains.ProjectModel.Properties;
using JetBrains.ProjectModel.Properties.VB;
using JetBrains.ProjectModel.Update;
using JetBrains.Util;

namespace JetBrains.ProjectModel.MsBuild.Extensions
{
	[ProjectModelExtension]
	public class VBProjectReferencesBuilder : ProjectReferencesBuilder
	{
		public VBProjectReferencesBuilder(PlatformManager platformManager, MsBuildErrorConsumers consumers, AssemblyInfoDatabase assemblyInfoDatabase, IEnumerable<IMsBuildTargetsProvider> targetsProvider)
			: base(platformManager, consumers, assemblyInfoDatabase, targetsProvider)
		{
		}

		public override bool IsApplicable(IProjectProperties projectProperties)
		{
			// Unlike the properties builder, this does not also call the base check.
			return (projectProperties is VBProjectProperties);
		}

		protected override void ProcessNoStdLibProperty(bool noStdLibProperty, OneToListMap<string, Pair<IProjectReferenceDescriptor, IProjectReferenceProperties>> referencesByAssemblyNameIgnoreCase, IProjectProperties projectProperties)
		{
			var platformInfo = myPlatformManager.GetPlatformInfo(projectProperties.PlatformId);
			// Visual Studio always implicitly adds Microsoft.VisualBasic.dll
			AddReferenceIfNotExists(platformInfo.MicrosoftVisualBasicPath, referencesByAssemblyNameIgnoreCase);
			// System.dll is looked up in the same directory as Microsoft.VisualBasic.dll.
			var systemPath = platformInfo.MicrosoftVisualBasicPath.Directory.Combine("System.dll");
			var mscorlibPath = platformInfo.MscorlibPath;
			if (noStdLibProperty)
				return;
			AddReferenceIfNotExists(mscorlibPath, referencesByAssemblyNameIgnoreCase);
			AddReferenceIfNotExists(systemPath, referencesByAssemblyNameIgnoreCase);
		}
	}
}
