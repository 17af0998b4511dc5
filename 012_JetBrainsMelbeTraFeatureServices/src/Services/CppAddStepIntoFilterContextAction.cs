/*
 * Offers a context action that, after the debugger steps into a C++ function, proposes step-into
 * filters for it. Candidate regex patterns come from the stepped-into name: an exact-function
 * pattern, one pattern per enclosing '::' scope, and one for the template-generalized name. Any
 * candidate whose exact pattern text is already stored is dropped. Each remaining candidate
 * becomes a submenu whose items add the filter to one settings layer. The method name and caret
 * come from the shared data provider, and the settings come from solution components.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using JetBrains.Annotations;
using JetBrains.Application.UI.Controls.BulbMenu.Anchors;
using JetBrains.ProjectModel;
using JetBrains.MelbeTra.Feature.Services.Bulbs;
using JetBrains.MelbeTra.Feature.Services.ContextActions;
using JetBrains.MelbeTra.Feature.Services.Cpp.DkmDebugger.Extension;
using JetBrains.MelbeTra.Feature.Services.Cpp.DkmDebugger.Settings;
using JetBrains.MelbeTra.Feature.Services.Intentions;
using JetBrains.MelbeTra.Feature.Services.Resources;
using JetBrains.Application.Settings.UserInterface;
using JetBrains.UI.Icons;
using JetBrains.Util;

namespace JetBrains.MelbeTra.Feature.Services.Cpp.DkmDebugger.Services
{
   [ContextAction(Name = "Add step filter", Description = "Add step filter for last stepped into function.", Group = "DkmDebugger", AllowedInNonUserFiles = true)]
    public class CppAddStepIntoFilterContextAction : IContextAction
   {
      [NotNull] private readonly CppDkmDebuggerContextActionDataProvider myProvider;

      public CppAddStepIntoFilterContextAction([NotNull] CppDkmDebuggerContextActionDataProvider provider) {
         myProvider = provider;
      }

      /// <summary>
      /// Shown only when a name was stepped into, the caret lies in the current stack frame's
      /// location, no stored filter already matches the name, and at least one new pattern remains.
      /// </summary>
      public bool IsAvailable(IUserDataHolder cache) {
         if (myProvider.SteppedIntoMethodName == null)
            return false;

         var locationHelper = myProvider.Solution.GetComponent<CppCurrentStackFrameLocationHelper>();
         if (!locationHelper.IsOffsetInCurrentStackFrameLocation(myProvider.DocumentCaret))
            return false;

         var storage = myProvider.Solution.GetComponent<ICppDkmDebuggerSettingsImmutableStorage>();
         if (CppStepIntoFilterMatcher.IsNameFiltered(storage, myProvider.SteppedIntoMethodName))
            return false;

         return GetPatternsToAdd(storage, myProvider.SteppedIntoMethodName).Any();
      }

      public IEnumerable<IntentionAction> CreateBulbItems() {
         if (myProvider.SteppedIntoMethodName == null)
            yield break;

         var userFriendlySettingsLayers = myProvider.Solution.GetComponent<UserFriendlySettingsLayers>();
         // Target layers: the default layer first, then the non-default user-editable layers by
         // ascending priority. CreateBulbItemsForPattern gives the first entry the main caption.
         var layers = userFriendlySettingsLayers.UserEditableLayers.Where(l => !l.IsDefault).OrderBy(l => l.Priority).Prepend(userFriendlySettingsLayers.DefaultLayer).ToList();

         var storage = myProvider.Solution.GetComponent<ICppDkmDebuggerSettingsImmutableStorage>();

         foreach (PatternInfo pattern in GetPatternsToAdd(storage, myProvider.SteppedIntoMethodName)) {
            foreach (IntentionAction intentionAction in CreateBulbItemsForPattern(pattern, layers))
               yield return intentionAction;
         }
      }

      [NotNull]
      private static IEnumerable<PatternInfo> GetPatternsToAdd([NotNull] ICppDkmDebuggerSettingsImmutableStorage storage, [NotNull] string methodName) {
         var patterns = new List<PatternInfo>();
         // A name containing a lambda marker gets no exact-function pattern, only scope or
         // generalized ones.
         if (!ContainsLambda(methodName)) {
            PatternInfo patternInfo = ComposePattern(methodName, false);
            if (!ContainsStepFilter(storage, patternInfo.Pattern))
               patterns.Add(patternInfo);
         }

         // When IsLambdaGeneralized holds, only the exact pattern, if any, is offered.
         if (CppTemplateNameGeneralizer.IsLambdaGeneralized(methodName))
            return patterns;

         string generalizedMethodName = CppTemplateNameGeneralizer.Generalize(methodName);
         // Scopes are produced outermost first, so reversing lists the innermost first; for
         // 'a::b::f' that is 'a::b', then 'a'.
         foreach (string containingScope in GetContainingScopes(generalizedMethodName).Reverse()) {
            PatternInfo scopeInfo = ComposePattern(containingScope, true);
            if (!ContainsStepFilter(storage, scopeInfo.Pattern))
               patterns.Add(scopeInfo);
         }

         // The generalized name adds a pattern only when it differs from the raw name.
         if (generalizedMethodName == methodName)
            return patterns;

         PatternInfo generalizedPatternInfo = ComposePattern(generalizedMethodName, false);
         if (!ContainsStepFilter(storage, generalizedPatternInfo.Pattern))
            patterns.Insert(0, generalizedPatternInfo); //Make generalized pattern always appear first

         return patterns;
      }

      /// <summary>
      /// Yields each prefix that ends just before a '::' lying outside template brackets. For
      /// 'A::B&lt;C::D&gt;::f', the '::' at index 1 yields 'A'. The '::' inside &lt;C::D&gt; is
      /// skipped because nesting is 1. After '&gt;' nesting is 0 again, so 'A::B&lt;C::D&gt;' is
      /// yielded. Quotes and backticks reset nesting, and an unmatched '&gt;' never drives it below
      /// zero.
      /// </summary>
      private static IEnumerable<string> GetContainingScopes(string name) {
         int templateNestingLevel = 0;
         for (int i = 0; i < name.Length; ++i) {
            char character = name[i];
            switch (character) {
               case '<':
                  ++templateNestingLevel;
                  break;
               case '>':
                  if (templateNestingLevel > 0)
                     --templateNestingLevel;
                  break;
               case '\'':
               case '`':
                  templateNestingLevel = 0;
                  break;
               case ':':
                  if (templateNestingLevel == 0 && i + 1 < name.Length && name[i + 1] == ':') {
                     yield return name.Substring(0, i);
                  }
                  break;
               case ';':
               case '=':
                  break;
            }
         }
      }

      /// <summary>
      /// Compares raw pattern text across all stored filters, disabled ones included, so an
      /// equivalent regex written differently does not count as present.
      /// </summary>
      private static bool ContainsStepFilter([NotNull] ICppDkmDebuggerSettingsImmutableStorage storage, string pattern) {
         return storage.GetStepIntoFilters().Any(p => p.Value.Pattern == pattern);
      }

      [NotNull]
      private static IEnumerable<IntentionAction> CreateBulbItemsForPattern(PatternInfo pattern, [NotNull] IEnumerable<UserFriendlySettingsLayer> layers) {
         // All items share one enabled filter named like ''ns::f' function'. The first layer gets
         // the full 'Add step filter for ...' caption; later layers get 'To <layer>' captions with
         // the layer's icon, or an empty icon when it has none.
         string type = pattern.IsScope ? "scope" : "function";
         var name = '\'' + pattern.Name + "' " + type;
         var filter = new CppStepIntoFilter(true, name, pattern.Pattern);
         var anchor = new SubmenuAnchor(IntentionsAnchors.ContextActionsAnchor, SubmenuBehavior.Executable);

         bool first = true;
         foreach (UserFriendlySettingsLayer layer in layers) {
            if (first) {
               first = false;
               string text = "Add step filter for " + type + " '" + pattern.Name + "'";
                yield return new CppAddStepIntoFilterBulbAction(text, filter, layer).ToContextActionIntention(anchor);
            } else {
                var text = "To '" + layer.DisplayName.Value + "'";
                yield return new CppAddStepIntoFilterBulbAction(text, filter, layer).ToContextActionIntention(anchor, layer.Icon.Value ?? PsiServicesThemedIcons.Empty.Id);
            }
         }
      }

      private static bool ContainsLambda([NotNull] string name) {
         return name.StartsWith("<lambda>") || name.Contains(" <lambda>") || name.Contains(":<lambda>");
      }

      /// <summary>
      /// Escapes the name, turns each '…' into '.*' and anchors both ends; scope patterns also
      /// match any member. For example, 'ns::f' gives '^ns::f$', and scope 'ns' gives '^ns::.*$'.
      /// </summary>
      private static PatternInfo ComposePattern([NotNull] string name, bool isScope) {
         return new PatternInfo {
            Name = name,
            Pattern = "^" + Regex.Escape(name).Replace("…", ".*") + (isScope ? "::.*" : "") + "$",
            IsScope = isScope
         };
      }

      private struct PatternInfo {
         public string Name { get; set; }
         public string Pattern { get; set; }
         public bool IsScope { get; set; }
      }
   }
}
