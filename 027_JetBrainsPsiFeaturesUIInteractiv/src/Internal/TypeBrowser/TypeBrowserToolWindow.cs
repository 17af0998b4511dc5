/*
 * Registers the Type Browser tool window and the record that exposes its content to UI automation.
 */
using JetBrains.Annotations;
using JetBrains.Application.Parts;
using JetBrains.Application.UI.UIAutomation;
using JetBrains.Application.UI.ToolWindowManagement;
using JetBrains.IDE.UI;
using JetBrains.MelbeTra.Features.Internal.Resources;

namespace JetBrains.PsiFeatures.UIInteractive.Features.Internal.TypeBrowser
{
  /// <summary>
  /// MultiInstance allows several browser windows at once, while visibility is remembered globally
  /// rather than per solution.
  /// </summary>
  [ToolWindowDescriptor(Instantiation.DemandAnyThreadUnsafe, 
    ProductNeutralId = "TypeBrowserWindow",
    Text="Type Browser", 
    VisibilityPersistenceScope = ToolWindowVisibilityPersistenceScope.Global,
    Type = ToolWindowType.MultiInstance,
    Icon=typeof(FeaturesInternalThemedIcons.TypeBrowserToolWindow),
    FirstInstanceAutomation = typeof(SolutionToolWindowContent<TypeBrowserToolWindowContent>))]
  public sealed class TypeBrowserToolWindowDescriptor : ToolWindowDescriptor
  {
  }

  /// <summary>
  /// Automation view of a window's content; members are marked as implicitly used so
  /// reflection-based access isn't flagged as dead code.
  /// </summary>
  [UsedImplicitly(ImplicitUseTargetFlags.WithMembers)]
  public sealed record TypeBrowserToolWindowContent(TypeBrowser TypeBrowser) : AAutomationRecord;
}
