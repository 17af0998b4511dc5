/*
 * Builds an ActionID for a suggested action by checking its runtime type against two C++ editor
 * base types, which are looked up by assembly and type name. A match on the first type stores the
 * action's ActionName value in the ID. A match on the second stores its ActionId value in a
 * different slot. The two checks run in that order and the first match wins. Any other action goes
 * to the inherited ID builder.
 */
namespace JetBrains.Platform.VisualStudio.SinceVs16.LightBulbs
{
  using Annotations;
  using JetBrains.Application.Parts;
  using JetBrains.ProjectModel;
  using JetBrains.Reflection;
  using JetBrains.Util;
  using Microsoft.VisualStudio.Language.Intellisense;
  using VsInterop = JetBrains.VsIntegration.Interop;

  // MelbeTra disable once EmptyNamespace

  [SolutionComponent(Instantiation.DemandAnyThreadUnsafe)]
  public class VsLightBulbSuppressService16 : SinceVs15.LightBulbs.VsLightBulbSuppressService15
  {
    public VsLightBulbSuppressService16(
      [NotNull]VsInterop.VsReflectionAssemblyTypesCache typesCache, 
      [NotNull]ILogger logger)
      : base(typesCache, logger)
    {
    }

    protected override ActionID MakeActionID(ISuggestedAction suggestedAction)
    {
      var type = suggestedAction.GetType();
      // TryGetType can return null when the named type cannot be resolved, for example when its
      // assembly is absent, so the null check skips this branch instead of throwing.
      var bcppSuggestedActionType = this.AssemblyTypesCache.TryGetType("Microsoft.VisualStudio.VisualC.Utilities", "Microsoft.VisualStudio.VC.BaseSuggestedAction");
      if (bcppSuggestedActionType != null && bcppSuggestedActionType.IsAssignableFrom(type))
      {
        // ActionName is read dynamically with errors ignored, so a missing member gives a null
        // name rather than an exception.
        var actionNameValue = suggestedAction.GetDynamicFieldOrProperty("ActionName", OnError.Ignore)?.ToString();
        return new ActionID(type.FullName, null, null, null, null, actionNameValue, null);
      }

      // Reached only when the first base type is unresolved or the action does not derive from it.
      var cppSuggestedActionType = this.AssemblyTypesCache.TryGetType("Microsoft.VisualC.Editor.Implementation", "Microsoft.VisualC.Editor.Implementation.CppSuggestedAction");
      if (cppSuggestedActionType != null && cppSuggestedActionType.IsAssignableFrom(type))
      {
        var actionIdValue = suggestedAction.GetDynamicFieldOrProperty("ActionId", OnError.Ignore)?.ToString();
        return new ActionID(type.FullName, null, null, null, actionIdValue, null, null);
      }

      // Actions from neither C++ base type are identified by the inherited logic.
      return base.MakeActionID(suggestedAction);
    }
  }
}
