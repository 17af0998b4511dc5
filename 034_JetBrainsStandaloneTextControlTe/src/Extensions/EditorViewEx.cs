using ActiproSoftware.Windows.Controls.SyntaxEditor;
using JetBrains.DataFlow;

namespace JetBrains.Standalone.TextControl.TextControl.Extensions
{
  /// <summary>
  /// What an editor's view keeps in its properties for the text control's components: the news of its lines laid out
  /// again, and live properties by their type. Written from their callers (the gutter marks).
  /// </summary>
  public static class EditorViewEx
  {
    /// <summary>Fires each time the view's lines are laid out again; one signal per view.</summary>
    public static ISimpleSignal OnLayoutChanged(this IEditorView editorView)
    {
      if (editorView.Properties.TryGetValue(typeof(EditorViewLayoutSignal), out EditorViewLayoutSignal signal))
        return signal.Signal;
      signal = new EditorViewLayoutSignal();
      editorView.TextAreaLayout += (sender, args) => signal.Signal.Fire();
      editorView.Properties[typeof(EditorViewLayoutSignal)] = signal;
      return signal.Signal;
    }

    /// <summary>The view's property of the type, made when first asked for.</summary>
    public static IProperty<T> GetOrCreateLiveProperty<T>(this IEditorView editorView) =>
      editorView.Properties.GetOrCreateSingleton<IProperty<T>>(typeof(IProperty<T>), () => new Property<T>("EditorView." + typeof(T).Name));

    private sealed class EditorViewLayoutSignal
    {
      public readonly SimpleSignal Signal = new SimpleSignal("EditorView.LayoutChanged");
    }
  }
}
