/*
 * A solution-level protocol extension exposing four build signals: build begin with its target,
 * build done, project configuration begin with a string, and project configuration done with a
 * string and a flag. The constructor binds the instance through rd.InitBind for the given
 * lifetime. The get-only signal properties are filled by that reflection-based binding.
 */
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.Application.Parts;
using JetBrains.Lifetimes;
using JetBrains.Platform.RdFramework;
using JetBrains.Platform.RdFramework.RdVerification;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Features.SolutionBuilders;
using JetBrains.Rd.Impl;
using JetBrains.Rd.Reflection;
using JetBrains.Collections.Viewable;
using JetBrains.Core;
namespace JetBrains.Platform.VisualStudio.Protocol.Frontend.ProjectModel.SolutionBuilder
{
  [ZoneMarker(typeof(IRdFrameworkZone))]
  [SolutionComponent(Instantiation.DemandAnyThread)]
  [RdExt]
  public class VsSolutionBuildEvents : RdExtReflectionBindableBase
  {
    public VsSolutionBuildEvents(Lifetime lifetime, RdShell rd)
    {
      rd.InitBind(this, lifetime);
    }

    public ISignal<IBuildSessionTarget> OnBuildBegin { get; }
    public ISignal<JetBrains.Core.Unit> OnBuildDone { get; }
    public ISignal<string> OnBuildProjConfigBegin { get; }
    public ISignal<(string, bool)> OnBuildProjConfigDone { get; }
  }
}
