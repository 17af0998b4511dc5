/*
 * Attaches a context of type TContext to the text buffer of each visible Visual Studio text view,
 * and lets other code read it back from a buffer as a property. A derived class supplies Context.
 * The constructor subscribes to visible text controls, and while a control is visible its buffer's
 * container holds that context. Each buffer has one container per TContext, stored in its property
 * bag, and the container counts attached views. The value is cleared to null only when the last
 * view on the buffer goes away.
 */
using JetBrains.DataFlow;
using static JetBrains.DataFlow.StandardPreconditions;
using JetBrains.Platform.VisualStudio.SinceVs10.IDE.TextControl;
using JetBrains.TextControl;
using Microsoft.VisualStudio.Text;

namespace JetBrains.dotCover.Vs.Presentation.VisualStudioComponents
{
  internal abstract class VsTextViewContextProviderBase<TContext>
    where TContext : class
  {
    protected VsTextViewContextProviderBase(Lifetime lifetime, ITextControlManager textControlManager)
    {
      // Text controls that are not VsTextControlDevTen are skipped, since only those expose the
      // Visual Studio text view.
      textControlManager.VisibleTextControls.ForEachItem(lifetime, (textControlLifetime, textControl) =>
      {
        if (!(textControl is VsTextControlDevTen vsTextControl))
        {
          return;
        }

        var contextContainer = GetContextContainerInternal(vsTextControl.VsTextView.TextBuffer);
        contextContainer.SetContext(textControlLifetime, Context);
      });
    }

    /// <summary>
    /// Read whenever a text control becomes visible, which can happen while the base constructor is
    /// still running.
    /// </summary>
    protected abstract TContext Context { get; }

    private static ContextContainer GetContextContainerInternal(ITextBuffer textBuffer)
    {
      // The key is typeof(TContext), so any providers that share a TContext also share one
      // container per buffer.
      return textBuffer.Properties.GetOrCreateSingletonProperty(typeof(TContext), () => new ContextContainer());
    }

    public static IVsTextViewContextContainer<TContext> GetContextContainer(ITextBuffer textBuffer)
    {
      return GetContextContainerInternal(textBuffer);
    }

    private class ContextContainer : IVsTextViewContextContainer<TContext>
    {
      /// <summary>
      /// The property is made readonly with this token, so code outside the container can read it
      /// but not set it.
      /// </summary>
      private readonly ReadonlyToken myReadonlyToken = new ReadonlyToken($"{nameof(ContextContainer)}.ReadonlyToken");
      private int myRefCount;

      public ContextContainer()
      {
        Context = new Property<TContext>($"{nameof(ContextContainer)}.{nameof(Context)}").EnsureReadonly(myReadonlyToken);
      }

      public IProperty<TContext> Context { get; }

      /// <summary>
      /// Two views on one buffer push the count to 1, then 2, and the value stays set until the
      /// count drops back to 0. Each newly attached view overwrites the value with its own context.
      /// </summary>
      public void SetContext(Lifetime lifetime, TContext context)
      {
        lifetime.AddBracket(() =>
          {
            ++myRefCount;
            Context.SetValue(context, myReadonlyToken);
          },
          () =>
          {
            if(--myRefCount == 0)
            {
              Context.SetValue(null, myReadonlyToken);
            }
          });
      }
    }
  }
}
