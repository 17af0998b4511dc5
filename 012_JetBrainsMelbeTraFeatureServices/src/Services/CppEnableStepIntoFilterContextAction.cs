/*
 * Offers to enable an existing, disabled step filter that matches the function last stepped into.
 * It is available only when the caret is on the current stack frame's line, the name is not
 * already filtered, and at least one disabled filter's regex matches the name. For each such
 * filter it builds bulb actions, one per settings layer, and each action writes the filter back as
 * enabled into its layer.
 */
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using JetBrains.Application.Settings;
using JetBrains.Application.Settings.UserInterface;
using JetBrains.Application.UI.Controls.BulbMenu.Anchors;
using JetBrains.ProjectModel;
using JetBrains.MelbeTra.Feature.Services.Bulbs;
using JetBrains.MelbeTra.Feature.Services.ContextActions;
using JetBrains.MelbeTra.Feature.Services.Cpp.DkmDebugger.Settings;
using JetBrains.MelbeTra.Feature.Services.Intentions;
using JetBrains.MelbeTra.Feature.Services.Resources;
using JetBrains.Util;

namespace JetBrains.MelbeTra.Feature.Services.Cpp.DkmDebugger.Services
{
  [ContextAction(Name = "Enable step filter", Description = "Enable existing step filter for last stepped into function.",
    Group = "DkmDebugger", AllowedInNonUserFiles = true)]
  public class CppEnableStepIntoFilterContextAction : IContextAction
  {
    private readonly CppDkmDebuggerContextActionDataProvider myProvider;

    public CppEnableStepIntoFilterContextAction([NotNull] CppDkmDebuggerContextActionDataProvider provider)
    {
      myProvider = provider;
    }

    public bool IsAvailable(IUserDataHolder cache)
    {
      if (myProvider.SteppedIntoMethodName == null) return false;
      var frameLocationHelper = myProvider.Solution.GetComponent<CppCurrentStackFrameLocationHelper>();
      if (!frameLocationHelper.IsOffsetInCurrentStackFrameLocation(myProvider.DocumentCaret)) return false;
      var settings = myProvider.Solution.GetComponent<ICppDkmDebuggerSettingsImmutableStorage>();
      // A name already caught by the matcher offers nothing, even when disabled filters also match
      // it.
      return !Extension.CppStepIntoFilterMatcher.IsNameFiltered(settings, myProvider.SteppedIntoMethodName) &&
             GetDisabledSuitableStepIntoFilters(settings, myProvider.SteppedIntoMethodName).Any();
    }

    public IEnumerable<IntentionAction> CreateBulbItems()
    {
      if (myProvider.SteppedIntoMethodName == null) yield break;

      var layers = myProvider.Solution.GetComponent<UserFriendlySettingsLayers>();
      // Default layer first, then the non-default user-editable layers by ascending priority;
      // priorities 5 and 2 give default, 2, 5.
      var suitableLayers = new List<UserFriendlySettingsLayer>(CollectionUtil.Prepend(layers.UserEditableLayers
        .Where(l => !l.IsDefault).OrderBy(l => l.Priority), layers.DefaultLayer));
      var cache = myProvider.Solution.GetComponent<ICppDkmDebuggerSettingsImmutableStorage>();
      foreach (var pair in GetDisabledSuitableStepIntoFilters(cache, myProvider.SteppedIntoMethodName))
      {
        foreach (var intention in CreateBulbItemsForFilter(pair.Key, pair.Value, suitableLayers))
        {
          yield return intention;
        }
      }
    }

    [NotNull]
    private static IEnumerable<KeyValuePair<GuidIndex, CppStepIntoFilter>> GetDisabledSuitableStepIntoFilters(
      [NotNull] ICppDkmDebuggerSettingsImmutableStorage cache, [NotNull] string name) =>
      cache.GetStepIntoFilters().Where(p => !p.Value.IsEnabled && p.Value.Regex.IsMatch(name));

    [NotNull]
    private static IEnumerable<IntentionAction> CreateBulbItemsForFilter(GuidIndex guid, [NotNull] CppStepIntoFilter filter,
      [NotNull] IEnumerable<UserFriendlySettingsLayer> layers)
    {
      // All items for one filter share this executable submenu anchor; the first layer, which is
      // the default one, gets the text naming the filter, and each further layer gets an entry
      // with its display name and icon, or an empty icon when it has none.
      var anchor = new SubmenuAnchor(IntentionsAnchors.ContextActionsAnchor, SubmenuBehavior.Executable);

      var first = true;
      foreach (var layer in layers)
      {
        if (first)
        {
          first = false;
          var text = $"Enable step filter \"{filter.Name}\"";
          yield return new CppEnableStepIntoFilterBulbAction(text, guid, filter, layer)
            .ToContextActionIntention(anchor, null);
        }
        else
        {
          var text = $"In '{layer.DisplayName.Value}'";
          yield return new CppEnableStepIntoFilterBulbAction(text, guid, filter, layer)
            .ToContextActionIntention(anchor, layer.Icon.Value ?? PsiServicesThemedIcons.Empty.Id);
        }
      }
    }
  }
}
