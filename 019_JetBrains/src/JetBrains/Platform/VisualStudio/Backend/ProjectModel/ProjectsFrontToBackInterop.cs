/*
 * Tells the frontend about backend projects as they appear. It watches the viewable projects
 * collection, skips the solution project, records each other project's GUID and fires an added
 * signal carrying a descriptor built without items.
 */
using System;
using JetBrains.Application.Parts;
using JetBrains.Collections.Viewable;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.Platform.RdFramework.RdVerification;
using JetBrains.Platform.RdFramework.Util;
using JetBrains.Platform.VisualStudio.Protocol.Backend.ProjectModel;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Update;
using JetBrains.Rd.Reflection;
using JetBrains.Util;

namespace JetBrains.Platform.VisualStudio.Backend.ProjectModel
{
  [SolutionInstanceComponent(Instantiation.ContainerAsyncAnyThreadSafe)]
  [RdExt]
  public class ProjectsFrontToBackInterop : RdExtReflectionBindableBase, IProjectsFrontToBackInterop
  {
    public ProjectsFrontToBackInterop( Lifetime lifetime, IViewableProjectsCollection projects, RdShell rd)
    {
        rd.InitBind ( this, lifetime );
        
        projects.Projects.View(lifetime, (projLifetime, proj) =>
        {
          if(proj.IsSolutionProject()) return;
          // The GUID is added with the project's own lifetime rather than the component's, so the
          // entry is tied to that project.
          ProjectGuids.Add(projLifetime, proj.Guid);
          ProjectAdded.Fire(ProjectDescriptor.CreateWithoutItemsByProjectDescriptor(proj.GetProjectDescriptor()));
        });
    }
    public USignal<IProjectDescriptor> ProjectAdded { get; }
    public IViewableList<Guid> ProjectGuids { get; }
  }
}
