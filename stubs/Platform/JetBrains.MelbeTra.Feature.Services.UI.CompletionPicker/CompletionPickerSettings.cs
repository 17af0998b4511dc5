// Stand-in for the feature services' settings of a completion picker edit: the completion model whose items it offers;
// disposed with the edit. The picker asks to expand an item (a tree of items to pick from) and to translate a picked or a
// completion item into the text of the edit, and presents the picker's items with a presenter.
using System;
using JetBrains.Application.UI.Controls.GotoByName;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;

namespace JetBrains.MelbeTra.Feature.Services.UI.CompletionPicker
{
  public class CompletionPickerSettings : IDisposable
  {
    private readonly LifetimeDefinition myLifetime = new LifetimeDefinition();

    public CompletionPickerSettings()
    {
      CompletionModel = new Property<GotoByNameModel>(myLifetime.Lifetime, "CompletionPickerSettings.CompletionModel");
    }

    public IProperty<GotoByNameModel> CompletionModel { get; }

    /// <summary>Asked for the items under an item of the picker (under none, the roots).</summary>
    public Signal<JetBrains.Util.InOutEventArgs<object, System.Collections.Generic.List<object>>> ExpandPickerItem { get; } =
      new Signal<JetBrains.Util.InOutEventArgs<object, System.Collections.Generic.List<object>>>("CompletionPickerSettings.ExpandPickerItem");

    /// <summary>Asked for the text that an item picked puts in the edit.</summary>
    public Signal<JetBrains.Util.InOutEventArgs<object, string>> TranslatePickerItem { get; } =
      new Signal<JetBrains.Util.InOutEventArgs<object, string>>("CompletionPickerSettings.TranslatePickerItem");

    /// <summary>Asked for the text that a completion item chosen puts in the edit.</summary>
    public Signal<JetBrains.Util.InOutEventArgs<JetBrains.Application.UI.Controls.JetPopupMenu.Detail.JetPopupMenuItem, string>> TranslateCompletionItem { get; } =
      new Signal<JetBrains.Util.InOutEventArgs<JetBrains.Application.UI.Controls.JetPopupMenu.Detail.JetPopupMenuItem, string>>("CompletionPickerSettings.TranslateCompletionItem");

    public IProperty<JetBrains.Application.UI.Controls.Utils.StructuredPresenter<JetBrains.Application.UI.TreeModels.TreeModelNode, JetBrains.Application.UI.Controls.Utils.IPresentableItem>> PickerItemPresenter { get; } =
      new Property<JetBrains.Application.UI.Controls.Utils.StructuredPresenter<JetBrains.Application.UI.TreeModels.TreeModelNode, JetBrains.Application.UI.Controls.Utils.IPresentableItem>>("CompletionPickerSettings.PickerItemPresenter");

    public void Dispose() => myLifetime.Terminate();
  }
}
