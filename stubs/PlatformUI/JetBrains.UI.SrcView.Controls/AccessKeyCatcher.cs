// Stand-in for the platform's WPF catcher of an access key (a platform control, not rebuilt): an element that WPF's
// access key manager knows under the key while the lifetime lives, running the action when the key (Alt+key) is
// pressed in its window.
using System;
using System.Windows;
using System.Windows.Input;
using JetBrains.Lifetimes;

namespace JetBrains.UI.SrcView.Controls
{
  public class AccessKeyCatcher : UIElement
  {
    private readonly Action myAction;

    public AccessKeyCatcher(Lifetime lifetime, string key, Action action)
    {
      myAction = action;
      Focusable = false;
      AccessKeyManager.Register(key, this);
      lifetime.OnTermination(() => AccessKeyManager.Unregister(key, this));
    }

    protected override void OnAccessKey(AccessKeyEventArgs e) => myAction();
  }
}
