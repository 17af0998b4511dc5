/*
 * Extension methods that build a debug property's children, skipping the build when
 * IsChildrenBuilt reports them already built. The two lifetime-free variants are marked obsolete
 * and point to members taking a Lifetime.
 */
using System;
using System.Threading.Tasks;
using JetBrains.Lifetimes;

namespace JetBrains.PsiFeatures.VisualStudio.Debugger;

public static class DebugPropertyEx
{
    [Obsolete("Use IDebugProperty.BuildChildrenIfNotBuilt(Lifetime)")]
    public static void BuildChildrenIfNotBuilt(this IDebugProperty property)
    {
      if (property.IsChildrenBuilt()) return;
      property.BuildChildren();
    }

    [Obsolete("Use IDebugProperty.BuildChildrenAsync(Lifetime)")]
    public static Task BuildChildrenAsync(this IDebugProperty property) => TaskUtil.ExecuteWithDefaultScheduler(property.BuildChildren);

    /// <summary>
    /// Returns an already completed task when children exist, so callers can await it without
    /// starting another build.
    /// </summary>
    public static Task BuildChildrenIfNotBuiltAsync(this IDebugProperty property, Lifetime lifetime)
    {
      if (property.IsChildrenBuilt()) return Task.CompletedTask;
      return property.BuildChildrenAsync(lifetime);
    }
}
