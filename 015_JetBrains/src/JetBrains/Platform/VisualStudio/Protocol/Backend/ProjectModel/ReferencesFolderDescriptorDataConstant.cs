/*
 * Wraps a single references-folder descriptor as a serializable data constant for the Rider model
 * zone, storing it as passed to the constructor.
 */
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.Application.ComponentModel;
using JetBrains.ProjectModel.Search;
using JetBrains.Rider.Model;

namespace JetBrains.Platform.VisualStudio.Protocol.Backend.ProjectModel
{
  [RdType]
  [ZoneMarker(typeof(IRiderModelZone))]
  public class ReferencesFolderDescriptorDataConstant : RdDataConstant
  {
    public IReferencesFolderDescriptor Value { get; }
    public ReferencesFolderDescriptorDataConstant(IReferencesFolderDescriptor value)
    {
      Value = value;
    }
  }
}
