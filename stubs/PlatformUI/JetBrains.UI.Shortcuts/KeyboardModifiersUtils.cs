// Stand-in for the platform's reading of the keyboard modifiers held down now.
using System.Windows.Input;
using JetBrains.Application.Shortcuts;

namespace JetBrains.UI.Shortcuts
{
  public static class KeyboardModifiersUtils
  {
    public static KeyboardModifiers GetKeyboardModifiersState()
    {
      var held = Keyboard.Modifiers;
      var modifiers = KeyboardModifiers.None;
      if ((held & ModifierKeys.Shift) != 0) modifiers |= KeyboardModifiers.Shift;
      if ((held & ModifierKeys.Control) != 0) modifiers |= KeyboardModifiers.Control;
      if ((held & ModifierKeys.Alt) != 0) modifiers |= KeyboardModifiers.Alt;
      return modifiers;
    }
  }
}
