/*
 * Exposes the backend's catalogue of identified action definitions to the Visual Studio side over
 * Rd. Each action or group definition becomes a lightweight descriptor. The descriptor records
 * whether the definition's part lists IRefactoringAction among its base types. It also records the
 * Visual Studio commands the definition overrides, read from its VsOverrideActionAttribute part
 * attributes. The two virtual factory methods let a derived interop return richer descriptors.
 */
using JetBrains.Annotations;
using JetBrains.Application;
using JetBrains.Application.Catalogs;
using JetBrains.Application.Parts;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.ActionsRevised.Handlers;
using JetBrains.Application.UI.ActionsRevised.Loader;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.Lifetimes;
using JetBrains.Platform.RdFramework.Base;
using JetBrains.Platform.RdFramework.RdVerification;
using JetBrains.Platform.VisualStudio.Protocol.Backend.Actions;
using JetBrains.Platform.VisualStudio.Protocol.Env;
using JetBrains.Rd.Reflection;
using JetBrains.Util;
using JetBrains.Util.dataStructures;
using JetBrains.Util.Special;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace JetBrains.Platform.VisualStudio.Backend.Actions
{
  [ShellComponent(Instantiation.DemandAnyThreadSafe)]
  [RdExt]
  public class VisualStudioToBackendActionDefsInterop : MultiThreadInitRdExtReflectionBindableBase, IVisualStudioToBackendActionDefsInterop
  {
    protected readonly Lifetime myLifetime;
    protected readonly ILogger myLogger;
    protected readonly IShellLocks myLocks;
    private readonly IActionDefs myActionDefs;
    private readonly IActionHandlers myActionHandlers;

    public VisualStudioToBackendActionDefsInterop(Lifetime lifetime, ILogger logger,
                                                  RdShell rd, IShellLocks locks,
                                                  IActionDefs actionDefs,
                                                  IActionHandlers actionHandlers
                                                  ) : base(lifetime, rd)
    {
      myLifetime = lifetime;
      myLogger = logger;
      myLocks = locks;
      myActionDefs = actionDefs;
      myActionHandlers = actionHandlers;
    }

    /// <summary>
    /// GetAllActionDefsInternal is an iterator, so walking the catalogue and parsing attributes
    /// happens when the caller enumerates the result, not when this already-completed task is
    /// created.
    /// </summary>
    public virtual Task<IEnumerable<IVsActionDefWithIdDescriptor>> GetAllActionDefsAsync(Lifetime lifetime)
    {
      return Task.FromResult(GetAllActionDefsInternal());
    }

    /// <summary>
    /// Returns descriptors for all the identified action defs, which currently includes IActionDef and IActionGroupDef
    /// </summary>
    [ItemNotNull]
    protected IEnumerable<IVsActionDefWithIdDescriptor> GetAllActionDefsInternal()
    {
      foreach (var actionDef in myActionDefs.GetAllActionDefs())
      {
        var isRefactoringAction = false;
        // Base types are matched by FullName against the cached IRefactoringAction name, and the
        // first match ends the scan.
        foreach (var baseTypes in actionDef.Part.BaseTypes)
        {
          if (baseTypes.FullName == ourIRefactoringActionTypeFullName)
          {
            isRefactoringAction = true;
            break;
          }
        }

        // Holds one entry per VsOverrideActionAttribute on the part; a definition without that
        // attribute gets an empty override sequence.
        var vsActionOverrides = new FrugalLocalList<VsActionOverride>();
        foreach (var attribute in actionDef.Part.GetPartAttributes(typeof(VsOverrideActionAttribute)))
        {
          try
          {
            var arguments = attribute.Arguments;
            // Any exception while reading this attribute is logged in the catch below and drops
            // only this attribute, so the definition still gets a descriptor with its other
            // overrides.
            var vsAction = arguments["VsOverriddenAction"].GetStringValue();

            var optionals = attribute.ArgumentsOptional;
            // Optional flags not given on the attribute default to false, e.g. an attribute naming
            // only VsOverriddenAction yields an override with all three flags false.
            var hideVsCommand = optionals["HideVsCommand"].GetBooleanValueIfDefined() ?? false;
            var fallBackOnly = optionals["FallBackOnly"].GetBooleanValueIfDefined() ?? false;
            var configurable = optionals["Configurable"].GetBooleanValueIfDefined() ?? false;

            vsActionOverrides.Add(new VsActionOverride(vsAction.ToRuntimeString(), hideVsCommand, fallBackOnly, configurable));
          }
          catch (Exception e)
          {
            myLogger.Error(e, $"Error processing {attribute.QuoteIfNeeded()} attr on node {actionDef.QuoteIfNeeded()}.");
          }
        }

        // IActionDef is tested before IActionGroupDef; a definition that is neither is logged and
        // yields nothing, so the output can hold fewer items than GetAllActionDefs returns.
        if (actionDef is IActionDef baseActionDef)
        {
          yield return CreateActionDefDescriptor(baseActionDef, isRefactoringAction, vsActionOverrides.AsEnumerable());
        }
        else if (actionDef is IActionGroupDef actionGroupDef)
        {
          yield return CreateActionGroupDefDescriptor(actionGroupDef, isRefactoringAction, vsActionOverrides.AsEnumerable());
        }
        else
        {
          myLogger.Error("Unexpected {0} value", actionDef.GetType().FullName);
        }
      }
    }

    /// <summary>
    /// The default creates the lite descriptor; override it to supply a different descriptor type.
    /// </summary>
    protected virtual IVsActionDefWithIdDescriptor CreateActionDefDescriptor(IActionDef actionDef, bool isRefactoringAction, IEnumerable<VsActionOverride> vsActionOverrides)
    {
      return new VsActionDefDescriptorLite(actionDef, isRefactoringAction, vsActionOverrides);
    }

    protected virtual IVsActionDefWithIdDescriptor CreateActionGroupDefDescriptor(IActionGroupDef actionGroupDef, bool isRefactoringAction, IEnumerable<VsActionOverride> vsActionOverrides)
    {
      return new VsActionGroupDefDescriptorLite(actionGroupDef, isRefactoringAction, vsActionOverrides);
    }

    /// <summary>
    /// Computed once and compared with the FullName of each base type in the part metadata.
    /// </summary>
    private static readonly string ourIRefactoringActionTypeFullName = typeof(IRefactoringAction).FullName;
  }
}
