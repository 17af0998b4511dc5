// Stand-in for the IDE integration's live options of a text view of Visual Studio's editor: whether the editor knows an
// option, and the option as a property that follows the editor's changes of it and sets the editor's value when set.
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.Util;
using Microsoft.VisualStudio.Text.Editor;

namespace JetBrains.Platform.VisualStudio.SinceVs10.Interop.Extension.TextControl
{
  public static class TextViewOptionsEx
  {
    public static bool IsOptionSupported<T>(this ITextView textView, EditorOptionKey<T> key, OnError onError) =>
      onError.Catch(() => textView.Options != null && textView.Options.IsOptionDefined(key, false));

    /// <summary>The option as a property while the lifetime lives; null when reading it fails.</summary>
    public static IProperty<T> TryGetLiveOption<T>(this ITextView textView, Lifetime lifetime, EditorOptionKey<T> key, OnError onError) =>
      onError.Catch(() =>
      {
        var options = textView.Options;
        var property = new Property<T>(lifetime, key.Name, options.GetOptionValue(key));
        void OnOptionChanged(object sender, EditorOptionChangedEventArgs args)
        {
          if (args.OptionId == key.Name)
            property.Value = options.GetOptionValue(key);
        }
        options.OptionChanged += OnOptionChanged;
        lifetime.OnTermination(() => options.OptionChanged -= OnOptionChanged);
        property.Change.Advise(lifetime, value =>
        {
          if (!Equals(options.GetOptionValue(key), value))
            options.SetOptionValue(key, value);
        });
        return (IProperty<T>) property;
      });
  }
}
