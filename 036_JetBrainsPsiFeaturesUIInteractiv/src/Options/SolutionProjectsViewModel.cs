/*
 * Shares the solution and a mutable set of selected project Guids between the options page and the
 * project tree view. The view edits the set and calls RaiseSelectionChanged, which invokes the
 * callback if one is assigned.
 */
using System;
using JetBrains.Application.UI.UIAutomation;
using JetBrains.ProjectModel;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.Options
{
    public class SolutionProjectsViewModel : AAutomation
    {
        public SolutionProjectsViewModel(ISolution solution, JetBrains.Util.JetHashSet<Guid> selectedProjects)
        {
            Solution = solution;
            SelectedProjects = selectedProjects;
        }

        public ISolution Solution { get; }

        public JetBrains.Util.JetHashSet<Guid> SelectedProjects { get; }

        /// <summary>
        /// A plain delegate property, so assigning replaces any callbacks while += combines them.
        /// </summary>
        public Action SelectionChanged { get; set; }
        public void RaiseSelectionChanged()
        {
            SelectionChanged?.Invoke();
        }
    }
}
