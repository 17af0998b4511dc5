using JetBrains.Application.Parts;
using JetBrains.Application.UI.ToolWindowManagement;
using JetBrains.MelbeTra.LiveTemplates.Resources;

namespace JetBrains.PsiFeatures.UIInteractive.LiveTemplates.ToolWindow
{
  /// <summary>
  /// The templates explorer's tool window, whose tabs <see cref="LiveTemplatesToolWindow"/> makes.
  /// </summary>
  [ToolWindowDescriptor(Instantiation.DemandAnyThreadUnsafe, ProductNeutralId = "LiveTemplatesExplorer", Text = "Templates Explorer",
    Icon = typeof(LiveTemplatesThemedIcons.AddLiveTemplate))]
  public sealed class LiveTemplatesToolWindowDescriptor : ToolWindowDescriptor
  {
  }
}
