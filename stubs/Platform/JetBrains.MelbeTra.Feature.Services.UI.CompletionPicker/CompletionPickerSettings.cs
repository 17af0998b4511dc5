// Stand-in for the feature services' settings of a completion picker edit: the completion model whose items it offers;
// disposed with the edit.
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

    public void Dispose() => myLifetime.Terminate();
  }
}
