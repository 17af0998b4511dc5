// Stand-in for the IDE's registrar of the inspection window's contents (a host part, not rebuilt): the contents shown,
// each until its descriptor's lifetime ends; the host draws them.
using System.Collections.Generic;
using JetBrains.ProjectModel;

namespace JetBrains.MelbeTra.Feature.Services.InspectThis
{
  [SolutionComponent]
  public class InspectionWindowRegistrar : IInspectionWindowRegistrar
  {
    private readonly List<IInspectionResultDescriptor> myContents = new List<IInspectionResultDescriptor>();

    /// <summary>The contents shown now, the last shown last.</summary>
    public IList<IInspectionResultDescriptor> Contents
    {
      get
      {
        lock (myContents)
          return myContents.ToArray();
      }
    }

    public void ShowContent(IInspectionResultDescriptor descriptor)
    {
      lock (myContents)
        myContents.Add(descriptor);
      descriptor.LifetimeDefinition.Lifetime.OnTermination(() =>
      {
        lock (myContents)
          myContents.Remove(descriptor);
      });
    }
  }
}
