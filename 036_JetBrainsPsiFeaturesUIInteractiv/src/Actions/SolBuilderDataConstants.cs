/*
 * Declares the data-context keys under which a build session and its list of session projects are
 * published, so actions can read them with context.GetData.
 */
using System.Collections.Generic;
using JetBrains.Application.DataContext;
using JetBrains.ProjectModel.Features.SolutionBuilders;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.Actions
{
    public static class SolBuilderDataConstants
    {
        public static readonly DataConstant<BuildSession> BuildSession = new DataConstant<BuildSession>("BuildSession");

        public static readonly DataConstant<IList<BuildSessionProject>> BuildSessionProjects = new DataConstant<IList<BuildSessionProject>>("BuildSessionProjects");
    }
}
