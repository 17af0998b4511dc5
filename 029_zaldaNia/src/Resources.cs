// Stand-in for the canvas library's hidden resource store (Resources), which is not in the repository. It holds no
// resource: its dictionary is empty, a text is the key it is asked for, and a command has no input gesture.
using System.Windows;
using System.Windows.Input;

internal static class Resources
{
  private static readonly ResourceDictionary resources = new ResourceDictionary();

  internal static ResourceDictionary a()
  {
    return resources;
  }

  internal static ResourceDictionary GetResourceDictionary()
  {
    return resources;
  }

  internal static ResourceDictionary GetDictionary()
  {
    return resources;
  }

  internal static string GetString(string key)
  {
    return key;
  }

  internal static string GetCommandText(string command)
  {
    return command;
  }

  internal static InputGestureCollection GetInputGestures(string command)
  {
    return new InputGestureCollection();
  }
}
