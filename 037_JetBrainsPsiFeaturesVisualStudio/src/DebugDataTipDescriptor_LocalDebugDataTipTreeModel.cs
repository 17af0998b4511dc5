/*
 * Tree model for a data tip on a local variable. It evaluates the stack frame's properties into an
 * inner root and shows, as the tree root, the child named after the local. Each UpdateRoot or
 * UpdateRootAsync takes a new lifetime from SequentialLifetimes, which ends the previous one and
 * so disposes the previous inner root, then builds the root's children. Create and CreateAsync
 * both return a model whose root is already evaluated.
 */
#nullable enable
using System;
using System.Threading.Tasks;
using JetBrains.Annotations;
using JetBrains.Application.Threading.Tasks;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel;
using JetBrains.PsiFeatures.VisualStudio.SinceVs10.Debugger;
using JetBrains.Util;
using JetBrains.Util.Logging;
using JetBrains.DataFlow;
using Microsoft.VisualStudio.Debugger.Interop;

namespace JetBrains.PsiFeatures.VisualStudio.Debugger;

public partial class DebugDataTipDescriptor
{
  public sealed class LocalDebugDataTipTreeModel : DebugDataTipTreeModel
  {
    private readonly ISolution mySolution;
    private readonly VsDebuggerSettings myVsDebuggerSettings;
    [NotNull]
    private readonly IDebugStackFrame2 myFrame;
    [NotNull]
    private readonly string myName;
    [CanBeNull]
    private DebugProperty2? myInnerRoot;
    /// <summary>
    /// Nested in the constructor's lifetime. Next() ends the previous lifetime before handing out a
    /// new one.
    /// </summary>
    private SequentialLifetimes myLifetimes;

    private LocalDebugDataTipTreeModel(
      Lifetime lifetime,
      ISolution solution,
      VsDebuggerSettings vsDebuggerSettings,
      [NotNull] IDebugStackFrame2 frame,
      [NotNull] string localName)
      : base(lifetime, solution)
    {
      mySolution = solution;
      myVsDebuggerSettings = vsDebuggerSettings;
      myFrame = frame;
      myName = localName;
      myLifetimes = new SequentialLifetimes(lifetime);
    }
  
    [Obsolete("Use CreateAsync")]
    public static LocalDebugDataTipTreeModel Create(
      Lifetime lifetime,
      ISolution solution,
      VsDebuggerSettings vsDebuggerSettings,
      [NotNull] IDebugStackFrame2 frame,
      [NotNull] string localName)
    {
      var model = new LocalDebugDataTipTreeModel(lifetime, solution, vsDebuggerSettings, frame, localName);
      model.UpdateRoot();
      return model;
    }

    public static async Task<LocalDebugDataTipTreeModel> CreateAsync(
      Lifetime lifetime,
      ISolution solution,
      VsDebuggerSettings vsDebuggerSettings,
      [NotNull] IDebugStackFrame2 frame,
      [NotNull] string localName)
    {
      var model = new LocalDebugDataTipTreeModel(lifetime, solution, vsDebuggerSettings, frame, localName);
      await model.UpdateRootAsync();
      return model;
    }

    public override void UpdateRoot()
    {
      Logger.GetLogger<LocalDebugDataTipTreeModel>().Info("UpdateRoot: frame={0} name={1}", myFrame, myName);
      var lifetime = myLifetimes.Next();
      // May yield null. In that case nothing is built and RootNode returns null.
      myInnerRoot = DebugProperty2.CreateFromStackFrame(lifetime, myFrame, myVsDebuggerSettings.AllowImplicitFunctionEvaluation, mySolution.GetSettingsStore());
      if (myInnerRoot != null)
      {
        // This inner root is disposed when the next update or Dispose ends this lifetime.
        lifetime.AddDispose(myInnerRoot);
        myInnerRoot.BuildChildren();
      }
    }

    public override async Task UpdateRootAsync()
    {
      Logger.GetLogger<LocalDebugDataTipTreeModel>().Info("UpdateRoot: frame={0} name={1}", myFrame, myName);
      var lifetime = myLifetimes.Next();
      // Moves to a free-threaded context if needed before the frame is evaluated.
      await mySolution.Locks.Tasks.YieldToIfNeeded(lifetime, Scheduling.FreeThreaded);
      myInnerRoot = await DebugProperty2.CreateFromStackFrameAsync(lifetime, myFrame, myVsDebuggerSettings.AllowImplicitFunctionEvaluation, mySolution.GetSettingsStore());
      if (myInnerRoot != null)
      {
        lifetime.AddDispose(myInnerRoot);
        await myInnerRoot.BuildChildrenAsync(lifetime);
      }
    }

    [CanBeNull]
    public override object? RootNode
    {
      get
      {
        if (myInnerRoot == null)
          return null;
        // The tree root is the inner root's child with the local's name, not the inner root
        // itself.
        return myInnerRoot.LookupChild(myName);
      }
    }

    public override void Dispose()
    {
      // The guard stops a second Dispose from terminating an already ended lifetime.
      if (!myLifetimes.IsCurrentTerminated)
        myLifetimes.TerminateCurrent();
    }
  }
}
