/*
 * Registers the default view for TranslateCompletionEditModel. Rendering builds a
 * TranslateCompletionEdit from the lifetime, the picker components and the icon manager, and uses
 * the automation's Model as its data context.
 */
using System.Windows;
using JetBrains.Application.Icons;
using JetBrains.Application.UI.Automation;
using JetBrains.DataFlow;
using JetBrains.UI.Avalon;
using JetBrains.UI.SrcView.Automation;

namespace JetBrains.Platform.UIInteractive.Ide.Controls
{
  [View(ViewKind.Default)]
  internal class TranslateCompletionEditViewControl : ViewControl<TranslateCompletionEditModel>
  {
    public UIElement OnRenderView(Lifetime lifetime, TranslateCompletionEditModel automation, CompletionPickerEditComponents components, IThemedIconManager iconManager)
    {
      return new TranslateCompletionEdit(lifetime, components, iconManager)
      {
        DataContext = automation.Model
      };
    }
  }
}
