/*
 * Activates the Rd framework zone whenever the Visual Studio protocol environment zone is present;
 * the attributes and interfaces declare this alone, so the class needs no members.
 */
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.Application.Environment;
using JetBrains.Application.Parts;
using JetBrains.Platform.RdFramework;
using JetBrains.Platform.VisualStudio.Protocol.BuildScript;

namespace JetBrains.Platform.VisualStudio.Protocol.Zones
{
  [ZoneActivator(Instantiation.DemandAnyThreadSafe)]
  [ZoneMarker]
  public class VisualStudioProtocolActivator : IActivate<IRdFrameworkZone>, IRequire<IVisualStudioProtocolEnvZone>
  {
    
  }
}
