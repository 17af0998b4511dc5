/*
 * A build event that also carries a source location (file, start and end line and column), a code,
 * a subcategory and a target framework; all of these are set once in the constructor and not
 * changed afterwards.
 */
using System;
using JetBrains.Annotations;
using JetBrains.ProjectModel.Features.SolutionBuilders;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.Legacy
{
	[Serializable]
	public class SolBuildEventWithLocation : SolBuildEvent
	{

		public readonly string Code;
		public readonly int ColumnNumber;
		public readonly int EndColumnNumber;
		public readonly int EndLineNumber;
		public readonly string File;
		public readonly int LineNumber;
		public readonly string Subcategory;

		public SolBuildEventWithLocation(SolBuildEventKind kind, [NotNull] IBuildEventMessageHolder buildEventMessageHolder, string senderName, DateTime timestamp,
			string helpKeyword, string file, string code, string targetFramework, int lineNumber, int columnNumber, int endLineNumber, int endColumnNumber, string subcategory) :
				base(kind, buildEventMessageHolder, senderName, timestamp, helpKeyword)
		{
			File = file;
			Code = code;
			LineNumber = lineNumber;
			ColumnNumber = columnNumber;
			EndLineNumber = endLineNumber;
			EndColumnNumber = endColumnNumber;
			Subcategory = subcategory;
			// TargetFramework is inherited from SolBuildEvent, so this constructor fills it
			// alongside its own readonly location fields.
			TargetFramework = targetFramework;
		}
	}
}
