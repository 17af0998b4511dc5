// Stand-in for the platform's source of the context (anchor, owner window) of a popup opened from a control.
namespace JetBrains.Application.UI.PopupLayout
{
  public class PopupWindowContextSource
  {
    /// <summary>The popup's context, for as long as the lifetime lives.</summary>
    public virtual PopupWindowContext Create(JetBrains.Lifetimes.Lifetime lifetime) => new PopupWindowContext(lifetime);
  }
}
