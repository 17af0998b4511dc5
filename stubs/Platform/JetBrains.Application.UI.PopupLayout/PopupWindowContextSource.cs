// Stand-in for the platform's source of the context (anchor, owner window) of a popup opened from a control.
namespace JetBrains.Application.UI.PopupLayout
{
  public class PopupWindowContextSource
  {
    private readonly System.Func<JetBrains.Lifetimes.Lifetime, PopupWindowContext> myCreate;

    public PopupWindowContextSource()
    {
    }

    /// <summary>A source whose contexts the function makes.</summary>
    public PopupWindowContextSource(System.Func<JetBrains.Lifetimes.Lifetime, PopupWindowContext> create)
    {
      myCreate = create;
    }

    /// <summary>The popup's context, for as long as the lifetime lives.</summary>
    public virtual PopupWindowContext Create(JetBrains.Lifetimes.Lifetime lifetime) => myCreate?.Invoke(lifetime) ?? new PopupWindowContext(lifetime);
  }
}
