// Stand-in for the platform's message boxes on a system without windows: the box is written to standard error, its
// caption first.

namespace JetBrains.Util
{
  public static class MessageBox
  {
    /// <summary>The question is written; the message box handler added last answers it, and with none the default
    /// button (yes when defaultYes) is taken.</summary>
    public static bool ShowYesNo(string text, string caption, bool defaultYes)
    {
      System.Console.Error.WriteLine(caption + ": " + text);
      var answer = JetBrains.Util.MessageBoxHandlers.MessageBoxHandlersStack.TryAnswer(text, caption, JetBrains.Interop.WinApi.MessageBoxFlags.YesNo);
      return answer == null ? defaultYes : answer == JetBrains.Interop.WinApi.DialogBoxCommandId.IdYes;
    }

    /// <summary>Asks with yes, no and cancel: the message box handler added last answers it, and with none no is taken.
    /// Null when cancelled.</summary>
    public static bool? ShowYesNoCancel(string text)
    {
      var answer = ShowCore(text, null, JetBrains.Interop.WinApi.MessageBoxFlags.YesNoCancel);
      return answer == JetBrains.Interop.WinApi.DialogBoxCommandId.IdYes ? true :
        answer == JetBrains.Interop.WinApi.DialogBoxCommandId.IdNo ? (bool?) false : null;
    }

    /// <summary>The question is written; the message box handler added last answers it, and with none it is taken as
    /// cancelled. True when OK.</summary>
    public static bool ShowOKCancel(string text, string caption)
    {
      System.Console.Error.WriteLine(caption + ": " + text);
      return JetBrains.Util.MessageBoxHandlers.MessageBoxHandlersStack.TryAnswer(text, caption, JetBrains.Interop.WinApi.MessageBoxFlags.OKCancel) ==
             JetBrains.Interop.WinApi.DialogBoxCommandId.IdOk;
    }

    public static void ShowError(string text, string caption) => System.Console.Error.WriteLine(caption + ": " + text);

    public static void ShowError(string text) => System.Console.Error.WriteLine(text);

    /// <summary>The error shown over the owner window: written, and told to the message box handler added last.</summary>
    public static void ShowError(string text, string caption, System.IntPtr owner) =>
      ShowCore(text, caption, JetBrains.Interop.WinApi.MessageBoxFlags.OK);

    /// <summary>As ShowYesNo with no caption, no taken as the default.</summary>
    public static bool ShowYesNo(string text) => ShowYesNo(text, null, false);

    /// <summary>Asks the question with the buttons of the flags: the message box handler added last answers it, and with
    /// none no is taken.</summary>
    public static JetBrains.Interop.WinApi.DialogBoxCommandId ShowCore(string text, string caption, JetBrains.Interop.WinApi.MessageBoxFlags flags)
    {
      System.Console.Error.WriteLine(caption + ": " + text);
      return JetBrains.Util.MessageBoxHandlers.MessageBoxHandlersStack.TryAnswer(text, caption, flags) ?? JetBrains.Interop.WinApi.DialogBoxCommandId.IdNo;
    }

    public static void ShowInfo(string text, string caption) => System.Console.Error.WriteLine(caption + ": " + text);

    public static void ShowInfo(string text) => System.Console.Error.WriteLine(text);

    public static void ShowExclamation(string text, string caption) => System.Console.Error.WriteLine(caption + ": " + text);

    public static void ShowExclamation(string text) => System.Console.Error.WriteLine(text);

    /// <summary>No one is there to answer: the question is written and taken as answered no.</summary>
    public static bool ShowYesNo(string text, string caption)
    {
      System.Console.Error.WriteLine(caption + ": " + text);
      return false;
    }
  }
}
