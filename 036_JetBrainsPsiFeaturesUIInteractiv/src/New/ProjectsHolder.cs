/*
 * Supplies the set of projects to work with. When an applicable-projects holder was injected and
 * its current projects are non-null, those are returned; otherwise every project from the
 * collection holder is returned.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using JetBrains.Application.Parts;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Features.SolutionBuilders;

#nullable enable
namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.New
{
    [SolutionComponent(Instantiation.DemandAnyThreadUnsafe)]
    public class ProjectsHolder
    {
        /// <summary>
        /// The applicable holder is optional and stays null when not supplied.
        /// </summary>
        public ProjectsHolder(IProjectCollectionHolder projectCollectionHolder, [CanBeNull] IApplicableProjectsHolder? applicableProjectsHolder = null)
        {
            myProjectCollectionHolder = projectCollectionHolder;
            myApplicableProjectsHolder = applicableProjectsHolder;
        }

        /// <summary>
        /// If GetCurrentProjects itself returns null, the ?? falls back to all projects.
        /// </summary>
        public IEnumerable<IProject> GetProjects() =>
                myApplicableProjectsHolder?.GetCurrentProjects() ?? myProjectCollectionHolder.GetAllProjects();

        private readonly IProjectCollectionHolder myProjectCollectionHolder;

        [CanBeNull]
        private readonly IApplicableProjectsHolder? myApplicableProjectsHolder;
    }
}
