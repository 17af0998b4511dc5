/*
 * Immutable record describing one Roslyn action for a light bulb list: the cookie that invokes it,
 * its text, its priority and its nested child actions, plus optional init-only metadata such as
 * hash, namespace and child retrieval time.
 */
using JetBrains.Annotations;
using JetBrains.Core;
using JetBrains.Rd;
using System;
using System.Collections.Immutable;

namespace JetBrains.PsiFeatures.VisualStudio.Protocol.Frontend.LightBulbs
{
  public record RoslynActionDescriptor(
    RoslynActionInvokeCookie Cookie,
    [NotNull] string Text,
    RoslynActionPriority Priority,
    bool IsWithFlavor,
    ImmutableArray<RoslynActionDescriptor> Children)
  {
    public int HashCode { get; init; }
    [CanBeNull] public string Namespace { get; init; }
    public TimeSpan? ChildrenRetrievalTime { get; init; }
  }
}
