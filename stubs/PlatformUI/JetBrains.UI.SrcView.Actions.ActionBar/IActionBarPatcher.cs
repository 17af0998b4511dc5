// Stand-in for the platform's patcher of the action bars, which puts more into a bar as it is made.
using JetBrains.Application.UI.ActionSystem.ActionBar;
using JetBrains.Lifetimes;

namespace JetBrains.UI.SrcView.Actions.ActionBar
{
  public interface IActionBarPatcher
  {
    void Patch(Lifetime lifetime, IActionBar actionBar);
  }
}
