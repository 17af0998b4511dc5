/*
 * Collects every project file reached during a recursive project-model walk into a collection the
 * caller owns. Each file is added after its base visit completes, and the caller reads the results
 * from that collection.
 */
using System.Collections.Generic;
using JetBrains.ProjectModel;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.View.ErrorsView.Common
{
	internal class ProjectFilesCollectVisitor : RecursiveProjectVisitor
	{
		readonly ICollection<IProjectFile> myFiles;

		public ProjectFilesCollectVisitor(ICollection<IProjectFile> files)
		{
			myFiles = files;
		}

		public override void VisitProjectFile(IProjectFile projectFile)
		{
			base.VisitProjectFile(projectFile);
			myFiles.Add(projectFile);
		}
	}
}
