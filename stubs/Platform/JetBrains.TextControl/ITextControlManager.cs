// Stand-in for the platform's manager of the text controls, which creates them.
namespace JetBrains.TextControl
{
  public interface ITextControlManager
  {
    /// <summary>A text control of the parameters' document, which runs until their lifetime ends.</summary>
    T CreateTextControl<T>(CreateParams createParams) where T : class, ITextControl;

    /// <summary>The text control that has the keyboard, as the host sets it; null when none has.</summary>
    JetBrains.DataFlow.IProperty<ITextControl> FocusedTextControl { get; }

    /// <summary>The text control that had the keyboard last.</summary>
    JetBrains.DataFlow.IProperty<ITextControl> LastFocusedTextControl { get; }

    /// <summary>The text controls that run.</summary>
    System.Collections.Generic.ICollection<ITextControl> VisibleTextControls { get; }

    /// <summary>All the text controls that run, shown or not.</summary>
    System.Collections.Generic.ICollection<ITextControl> TextControls { get; }

    /// <summary>The text control of the frame that is current: the one that had the keyboard last.</summary>
    JetBrains.DataFlow.IProperty<ITextControl> CurrentFrameTextControl { get; }
  }
}
