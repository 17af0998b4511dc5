using System;
using System.Windows;
using System.Windows.Forms;
using JetBrains.Application;
using JetBrains.Application.Parts;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Automation;
using JetBrains.Lifetimes;
using JetBrains.MelbeTra.Features.Navigation.Debugger;
using JetBrains.UI.StdApplicationUI;

namespace JetBrains.PsiFeatures.UIInteractive.Features.Debugger.TracePointEdit
{
#if !(MelbeTraTrial || MelbeTraAssemblyIndependentFeatures)
  [ShellComponent(Instantiation.DemandAnyThreadSafe)]
#endif
  public class TracePointEditorDialogOwnerWpf : TracePointEditorDialogOwner
  {
    private readonly Lifetime myLifetime;
    private readonly JetBrains.Application.Threading.IShellLocks myLocks;
    private readonly Lazy<ShowDialogs> myShowDialogs;

    public TracePointEditorDialogOwnerWpf(Lifetime lifetime, JetBrains.Application.Threading.IShellLocks locks,
      Lazy<ShowDialogs> showDialogs)
    {
      myLifetime = lifetime;
      myLocks = locks;
      myShowDialogs = showDialogs;
    }

    public override void Show(string initialValue, Action<string> commit)
    {
      myShowDialogs.Value.ShowDialogWithGuardedCreation(myLifetime, WindowModality.FixedToMainWindow,
        (definition, owner) =>
          {
            var lifetime = definition.Lifetime;
            TracePointEditorDialog view = new TracePointEditorDialog(lifetime, initialValue) {DataContext = null};
            lifetime.OnTermination(() =>
              {
                string value = view.IsCommited ? view.InputBox.Text : null;
                myLocks.ExecuteOrQueue(myLifetime, "TracePointDialogOwner.Commit", () => commit(value));
              });
            return view;
          });
    }
  }
}
