using System;
using System.Windows.Input;

namespace zaldaNia
{
  /// <summary>
  /// Makes the library's routed commands, with the text and input gestures that the resource store holds for them.
  /// </summary>
  internal static class CommandFactory
  {
    internal static RoutedUICommand Create(string name, Type ownerType)
    {
      return new RoutedUICommand(global::Resources.GetCommandText(name), name, ownerType,
                                 global::Resources.GetInputGestures(name));
    }

    internal static string GetString(string key)
    {
      return global::Resources.GetString(key);
    }
  }
}
