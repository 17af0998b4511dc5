/*
 * Wraps an array of project-model element search descriptors as a serializable data constant for
 * the Rider model zone, storing the array as passed.
 */
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.Application.ComponentModel;
using JetBrains.ProjectModel.Search;
using JetBrains.Rider.Model;

namespace JetBrains.Platform.VisualStudio.Protocol.Backend.ProjectModel
{
  [RdType]
  [ZoneMarker(typeof(IRiderModelZone))]
  public class ProjectModelElementsDataConstant : RdDataConstant
  {
    public IProjectModelElementSearchDescriptor[] Value { get;  }
    public ProjectModelElementsDataConstant(IProjectModelElementSearchDescriptor[] value)
    {
      Value = value;
    }
  }
}
