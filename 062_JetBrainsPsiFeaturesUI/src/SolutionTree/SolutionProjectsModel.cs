/*
 * Builds a tree whose single root wraps the solution. Children are made lazily under a read lock
 * by a recursive visitor that keeps only projects ProjectFilter accepts, with regular projects
 * first. Only solution and project folder elements produce children. A project node's element is
 * an IProject, so its child list comes out empty.
 */
namespace JetBrains.Psi.Features.UI.SolutionTree
{
  using System.Collections.Generic;
  using System.Linq;
  using JetBrains.Annotations;
  using JetBrains.Application.Threading;
  using JetBrains.ProjectModel;
  using JetBrains.MelbeTra.Resources.Shell;
  using JetBrains.TreeModels;
  using JetBrains.UI.BindableLinq.Interfaces;

  public sealed class SolutionProjectsModel : TreeSimpleModel
  {
    public sealed class ProjectNode : TreeModelNodeBase
    {
      [NotNull] private readonly IProjectModelElement myElement;
      /// <summary>
      /// Stays null until ChildrenUnsorted is first read, and is then reused on every later read.
      /// </summary>
      [CanBeNull] private FakeBindableList<TreeModelNode> myChildren;

      public ProjectNode([NotNull] IProjectModelElement element, [NotNull] TreeModel model, [CanBeNull] TreeModelNode parent)
        : base(model, parent, element)
      {
        myElement = element;
      }

      [NotNull]
      public IProjectModelElement Element
      {
        get { return myElement; }
      }

      public override IBindableCollection<TreeModelNode> ChildrenUnsorted
      {
        get
        {
          // The read lock is held while the project model is visited.
          using (ReadLockCookie.Create())
          {
            if (myChildren == null)
            {
              var p = new ProjectsCollector();
              var s = myElement as ISolution;
              if (s != null) p.VisitSolution(s);
              var f = myElement as IProjectFolder;
              if (f != null) p.VisitProjectFolder(f);

              myChildren = new FakeBindableList<TreeModelNode>();

              // The sort key is a bool and true orders before false when descending, so regular
              // projects come first. OrderByDescending is stable, so within each group the visit
              // order is kept.
              foreach (var project in p.Projects.OrderByDescending(p2 => p2.ProjectProperties.ProjectKind == ProjectKind.REGULAR))
                myChildren.Add(new ProjectNode(project, Model, this));
            }
          }
          return myChildren;
        }
      }

      private sealed class ProjectsCollector : RecursiveProjectVisitor
      {
        [NotNull] public readonly List<IProject> Projects = new List<IProject>();

        public override void VisitProject(IProject project)
        {
          if (ProjectFilter.IsAcceptable(project))
            Projects.Add(project);
        }
      }
    }

    public SolutionProjectsModel([NotNull] ISolution solution)
    {
      // The solution becomes the only root, and it has no parent.
      RootsUnsorted.Add(new ProjectNode(solution, this, null));
    }
  }
}
