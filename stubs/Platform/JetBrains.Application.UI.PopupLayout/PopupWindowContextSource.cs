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

    /// <summary>The source whose popups are laid out by the layouter the function makes, for their lifetime.</summary>
    public PopupWindowContextSource OverrideLayouter(System.Func<JetBrains.Lifetimes.Lifetime, IPopupLayouter> createLayouter)
    {
      Layouter = createLayouter;
      return this;
    }

    /// <summary>Makes the layouter of the source's popups; null for the host's own layout.</summary>
    public System.Func<JetBrains.Lifetimes.Lifetime, IPopupLayouter> Layouter { get; private set; }

    /// <summary>The popup's context, for as long as the lifetime lives.</summary>
    public virtual PopupWindowContext Create(JetBrains.Lifetimes.Lifetime lifetime) => myCreate?.Invoke(lifetime) ?? new PopupWindowContext(lifetime);
  }
}
