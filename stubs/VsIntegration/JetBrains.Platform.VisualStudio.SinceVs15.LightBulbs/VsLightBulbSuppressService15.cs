// Stand-in for the IDE integration's suppression of Visual Studio's light bulb actions (Visual Studio 2017): an action
// whose id is among those suppressed is not shown; an action's id is its type and its display text.
using System;
using System.Collections.Generic;
using JetBrains.Util;
using JetBrains.VsIntegration.Interop;
using Microsoft.VisualStudio.Language.Intellisense;

namespace JetBrains.Platform.VisualStudio.SinceVs15.LightBulbs
{
  public class VsLightBulbSuppressService15
  {
    private readonly HashSet<ActionID> mySuppressed = new HashSet<ActionID>();

    public VsLightBulbSuppressService15(VsReflectionAssemblyTypesCache typesCache, ILogger logger)
    {
      AssemblyTypesCache = typesCache;
    }

    protected VsReflectionAssemblyTypesCache AssemblyTypesCache { get; }

    /// <summary>Actions of the same id as this one are not shown from now on.</summary>
    public void Suppress(ISuggestedAction suggestedAction)
    {
      lock (mySuppressed)
        mySuppressed.Add(MakeActionID(suggestedAction));
    }

    /// <summary>Whether the action is not to be shown.</summary>
    public bool IsSuppressed(ISuggestedAction suggestedAction)
    {
      lock (mySuppressed)
        return mySuppressed.Contains(MakeActionID(suggestedAction));
    }

    protected virtual ActionID MakeActionID(ISuggestedAction suggestedAction) =>
      new ActionID(suggestedAction.GetType().FullName, suggestedAction.DisplayText, null, null, null, null, null);

    /// <summary>An action's id: equal when every part is.</summary>
    protected sealed class ActionID : IEquatable<ActionID>
    {
      private readonly string[] myParts;

      public ActionID(string typeName, string displayText, string iconAutomationText, string inputGestureText, string id, string name, string tooltip) =>
        myParts = new[] {typeName, displayText, iconAutomationText, inputGestureText, id, name, tooltip};

      public bool Equals(ActionID other) => other != null && string.Join("\n", myParts) == string.Join("\n", other.myParts);

      public override bool Equals(object obj) => Equals(obj as ActionID);

      public override int GetHashCode() => string.Join("\n", myParts).GetHashCode();
    }
  }
}
