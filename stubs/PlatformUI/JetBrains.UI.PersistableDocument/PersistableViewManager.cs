// Stand-in for the IDE's manager of document views (the host's; the IDE shows them): it makes the view of a document
// with its content, and closes it when the view's lifetime ends.
using System.Windows;
using JetBrains.Application;
using JetBrains.Lifetimes;

namespace JetBrains.UI.PersistableDocument
{
  [ShellComponent]
  public class PersistableViewManager
  {
    public IPersistableView CreatePersistableView(LifetimeDefinition lifetimeDefinition, PersistableDocument document, UIElement content)
    {
      var view = new View(document, content);
      lifetimeDefinition.Lifetime.OnTermination(() =>
      {
        if (view.WindowFrame.IsOpen)
          view.WindowFrame.Close();
      });
      return view;
    }

    private sealed class View : IPersistableView
    {
      public View(PersistableDocument document, UIElement content)
      {
        Document = document;
        Content = content;
      }

      public PersistableDocument Document { get; }

      public UIElement Content { get; }

      public PersistableViewFrame WindowFrame { get; } = new PersistableViewFrame();

      public void Open() => WindowFrame.Open();
    }
  }
}
