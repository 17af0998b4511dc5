/*
 * Extends the action-definition descriptor with a refactoring flag and the overrides applied to an
 * action.
 */
using System.Collections.Generic;
using JetBrains.Application.UI.ActionsRevised.Loader;

namespace JetBrains.Platform.VisualStudio.Protocol.Backend.Actions
{
  public interface IVsActionDefWithIdDescriptor : IActionDefWithIdDescriptor
  {
    bool IsRefactoringAction { get; }
    IEnumerable<VsActionOverride> VsActionOverrides { get; }
  }
}
