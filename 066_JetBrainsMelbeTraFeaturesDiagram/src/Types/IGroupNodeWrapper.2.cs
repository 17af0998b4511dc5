namespace JetBrains.MelbeTra.Features.Diagramming.Types
{
  using System;
  using System.Windows.Media;

  /// <summary>Defines the group node wrapper.  </summary>
  public interface IGroupNodeWrapper : IDisposable
  {
    /// <summary>Gets the text.</summary>  
    string Text { get; }

    /// <summary>Gets the source.  </summary>
    ImageSource Source { get; }

    /// <summary>Gets the text color.   </summary>
    Brush TextColor { get; }
  }
}
