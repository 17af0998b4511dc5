using JetBrains.Application.UI.Controls.JetPopupMenu.Detail;
using JetBrains.Util;

namespace JetBrains.PsiFeatures.UIInteractive.Core.Controls
{
    /// <summary>
    /// 025's text box with a completion list, on this part's completion picker settings: Enter and Tab put the chosen
    /// item's text in the box (what the settings translate the item to, else its key).
    /// </summary>
    public class CompletionEditWpf : Platform.UIInteractive.Ide.Controls.CompletionEditWpf<CompletionPickerSettings>
    {
        public CompletionEditWpf(CompletionPickerEditComponents components, Lifetime lifetime)
            : base(lifetime, "CompletionEditWpf", settings => settings.CompletionModel)
        {
        }

        protected override string TextOf(JetPopupMenuItem item)
        {
            var translation = new InOutEventArgs<JetPopupMenuItem, string>(item);
            Settings.Value.TranslateCompletionItem.Fire(translation);
            return translation.Out ?? base.TextOf(item);
        }
    }
}
