// Stand-in for the commercial code editor's provider of a view's adornment manager of a type, which a language holds.
using System;

namespace ActiproSoftware.Windows.Controls.SyntaxEditor.Adornments.Implementation
{
  public class AdornmentManagerProvider<T>
  {
    public AdornmentManagerProvider(Type key)
    {
      Key = key;
    }

    public Type Key { get; }

    /// <summary>The manager of the view, made with it.</summary>
    public T GetAdornmentManager(ITextView view) => (T) Activator.CreateInstance(typeof(T), view);
  }
}
