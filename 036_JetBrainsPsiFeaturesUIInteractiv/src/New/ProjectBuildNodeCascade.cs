/*
 * Builds the folder nodes for a project by walking the cascade of its parent folder under a read
 * lock. It then wraps the resulting list, together with a CascadeGroup made from the same list, in
 * a ProjectBuildNodeCascade.
 */
using System.Collections.Generic;
using JetBrains.Application.UI.TreeModels;
using JetBrains.Application.Threading;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel;
using JetBrains.MelbeTra.Resources.Shell;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.New
{
    public class ProjectBuildNodeCascade
    {
        public ProjectBuildNodeCascade(List<BuilderFolderNodeValue> nodes)
        {
            Nodes = nodes;
            // The cascade group is built over the same list instance that Nodes exposes.
            Cascade = new CascadeGroup(nodes);
        }

        public List<BuilderFolderNodeValue> Nodes { get; }
        public CascadeGroup Cascade { get; }
    }

    public class ProjectBuildNodeCascadeFactory
    {
        public static ProjectBuildNodeCascade Build(Lifetime lifetime, IProject project)
        {
            var projectFolder = project.ParentFolder;
            var nodeValues = new List<BuilderFolderNodeValue>();

            // A project with no parent folder gets an empty list, but a cascade is still returned.
            if (projectFolder != null)
            {
                // The read lock is held for the whole walk over the project model.
                using (ReadLockCookie.Create())
                {
                    foreach (var groupHead in ProjectUtil.CreateCascade(projectFolder).Groups)
                    {
                        // Group heads that are not ProjectModelElementEnvoy are skipped.
                        var env = groupHead as ProjectModelElementEnvoy;
                        if (env != null)
                        {
                            nodeValues.Add(new BuilderFolderNodeValue(lifetime, env));
                        }
                    }
                }
            }


            return new ProjectBuildNodeCascade(nodeValues);
        }
    }
}
