// Stand-in for the platform's maker of the buttons of the editor of a list of strings (the IDE's view shows them): the
// add button prompts for a string, which the validator checks (null when it is valid, else the error).
using System;
using JetBrains.Application.UI.Controls.Dialogs;
using JetBrains.Application.UI.Controls.StringCollectionEdit.Impl.Items;
using JetBrains.Lifetimes;

namespace JetBrains.Application.UI.Controls.StringCollectionEdit.Impl.Buttons
{
  public class DefaultButtonProviderFactory
  {
    public DefaultButtonProviderFactory(Lifetime lifetime, IPromptWinForm prompt, DefaultCollectionEditItemViewModelFactory itemViewModelFactory,
      Func<string, string> validator, DefaultButtonProviderCaptions captions)
    {
    }
  }
}
