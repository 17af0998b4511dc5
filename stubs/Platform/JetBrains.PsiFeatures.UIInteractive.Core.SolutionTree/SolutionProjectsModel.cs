// Stand-in for the product's tree model of a solution's projects: a root node of each project.
using System.Collections.Generic;
using System.Linq;
using JetBrains.Application.UI.TreeModels;
using JetBrains.ProjectModel;

namespace JetBrains.PsiFeatures.UIInteractive.Core.SolutionTree
{
  public class SolutionProjectsModel : TreeModel
  {
    private readonly List<TreeModelNode> myRoots;

    public SolutionProjectsModel(ISolution solution)
    {
      myRoots = solution.GetAllProjects().Select(project => new TreeModelNode(null, project)).ToList();
    }

    public override IEnumerable<JetBrains.TreeModels.TreeModelNode> Roots => myRoots;
  }
}
