/*
 * Treats a type as blacklisted for Rd verification when it is assignable to IProjectModelElement
 * or IProjectConfigurations; the component is created on demand within the project model zone.
 */
using System;
using JetBrains.Application;
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.Application.Parts;
using JetBrains.Platform.RdFramework.RdVerification;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Properties;

namespace JetBrains.Platform.VisualStudio.Protocol.OopCommon.ProjectModel
{
  [ShellComponent(Instantiation.DemandAnyThreadSafe)]
  [ZoneMarker(typeof(IProjectModelZone))]
  public class RdBlackListProjectModelProvider : IRdBlackListProvider
  {
    public bool IsBlackListed(Type type)
    {
      // This matches the two interfaces themselves and any interface or class that derives from
      // them; every other type yields false.
      return typeof(IProjectModelElement).IsAssignableFrom(type)
             || typeof(IProjectConfigurations).IsAssignableFrom(type);
    }
  }
}
