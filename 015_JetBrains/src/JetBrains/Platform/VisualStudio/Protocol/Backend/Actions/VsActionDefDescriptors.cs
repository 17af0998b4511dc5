/*
 * Holds immutable override records and four descriptor classes that add a refactoring flag and an
 * override sequence to existing action and action-group descriptors. Each descriptor hands the
 * wrapped definition to its base constructor and then stores the two extra values as given. Lite
 * and full variants exist for both plain actions and groups. None of the constructors checks or
 * copies the override sequence, so a null argument is stored as null, and later changes to the
 * passed collection show through.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using JetBrains.Application.UI.ActionsRevised.Loader;
using JetBrains.Util;

namespace JetBrains.Platform.VisualStudio.Protocol.Backend.Actions
{
  /// <summary>
  /// One override entry, with all four values set once in the constructor and no check on the
  /// overridden action name.
  /// </summary>
  public class VsActionOverride
  {
    public string VsOverriddenAction { get; }
    public bool HideVsCommand { get; }
    public bool FallBackOnly { get; }
    public bool Configurable { get; }
    public VsActionOverride(string vsOverriddenAction, bool hideVsCommand, bool fallBackOnly, bool configurable)
    {
      VsOverriddenAction = vsOverriddenAction;
      HideVsCommand = hideVsCommand;
      FallBackOnly = fallBackOnly;
      Configurable = configurable;
    }

    public override string ToString()
    {
      // Configurable is left out, so two overrides that differ only in that flag print the same
      // text.
      return $"{nameof(VsOverriddenAction)}: {VsOverriddenAction}, {nameof(HideVsCommand)}: {HideVsCommand}, {nameof(FallBackOnly)}: {FallBackOnly}";
    }
  }

  #region Default

  /// <summary>
  /// Lite variant over a plain action definition; the group variants below take a group descriptor
  /// instead.
  /// </summary>
  public class VsActionDefDescriptorLite : ActionDefDescriptorLite, IVsActionDefWithIdDescriptor
  {
    public bool IsRefactoringAction { get; }
    public IEnumerable<VsActionOverride> VsActionOverrides { get; }

    public VsActionDefDescriptorLite(IActionDefWithIdDescriptor actionDef, bool isRefactoringAction, IEnumerable<VsActionOverride> vsActionOverrides)
      : base(actionDef)
    {
      IsRefactoringAction = isRefactoringAction;
      VsActionOverrides = vsActionOverrides;
    }
  }

  public class VsActionGroupDefDescriptorLite : ActionGroupDefDescriptorLite, IVsActionDefWithIdDescriptor
  {
    public bool IsRefactoringAction { get; }
    public IEnumerable<VsActionOverride> VsActionOverrides { get; }

    public VsActionGroupDefDescriptorLite(IActionGroupDefDescriptor actionDef, bool isRefactoringAction, IEnumerable<VsActionOverride> vsActionOverrides)
      : base(actionDef)
    {
      IsRefactoringAction = isRefactoringAction;
      VsActionOverrides = vsActionOverrides;
    }
  }

  /// <summary>
  /// Full variant over a plain action definition, built the same way as the lite one but on the
  /// full base descriptor.
  /// </summary>
  public class VsActionDefDescriptor : ActionDefDescriptor, IVsActionDefWithIdDescriptor
  {
    public bool IsRefactoringAction { get; }
    public IEnumerable<VsActionOverride> VsActionOverrides { get; }

    public VsActionDefDescriptor(IActionDefWithIdDescriptor actionDef, bool isRefactoringAction, IEnumerable<VsActionOverride> vsActionOverrides)
      : base(actionDef)
    {
      IsRefactoringAction = isRefactoringAction;
      VsActionOverrides = vsActionOverrides;
    }
  }

  public class VsActionGroupDefDescriptor : ActionGroupDefDescriptor, IVsActionDefWithIdDescriptor
  {
    public bool IsRefactoringAction { get; }
    public IEnumerable<VsActionOverride> VsActionOverrides { get; }

    public VsActionGroupDefDescriptor(IActionGroupDefDescriptor actionDef, bool isRefactoringAction, IEnumerable<VsActionOverride> vsActionOverrides)
      : base(actionDef)
    {
      IsRefactoringAction = isRefactoringAction;
      VsActionOverrides = vsActionOverrides;
    }
  }
  #endregion
}
