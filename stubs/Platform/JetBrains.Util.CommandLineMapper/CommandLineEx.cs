// Stand-in for the command-line mapper's parsing of a command line into options: by the attributes of the option
// classes, with help for no arguments, the help command or a help key.
using System;

namespace JetBrains.Util.CommandLineMapper
{
  public static class CommandLineEx
  {
    /// <summary>
    /// The options; null when help is asked for, and the help message is then the help. The help message is the usage
    /// otherwise, also when the command line does not fit and the error is thrown.
    /// </summary>
    public static TOptions ParseOptions<TOptions>(this ICommandLine commandLine, out string helpMessage) where TOptions : class
    {
      var arguments = commandLine.Arguments;
      var isHelpRequest = HelpWriter.IsHelpRequest(typeof(TOptions), arguments, out var topic);
      helpMessage = HelpWriter.Write(topic, typeof(TOptions));
      return isHelpRequest ? null : (TOptions) OptionsParser.Parse(typeof(TOptions), arguments);
    }

    /// <summary>
    /// The options of the first kind, or, when the command line doesn't fit them, of the second. Help, or the error of
    /// the kind that fitted the command line further, goes to the output, and the result is then null.
    /// </summary>
    public static TResult ParseOptionsWithFallback<TOptions, TFallbackOptions, TResult>(this ICommandLine commandLine, Action<string> output)
      where TOptions : class, TResult where TFallbackOptions : class, TResult
    {
      var arguments = commandLine.Arguments;
      if (HelpWriter.IsHelpRequest(typeof(TOptions), arguments, out var topic))
      {
        output(HelpWriter.Write(topic, typeof(TOptions), typeof(TFallbackOptions)));
        return default(TResult);
      }
      try
      {
        return (TOptions) OptionsParser.Parse(typeof(TOptions), arguments);
      }
      catch (CommandLineException error)
      {
        try
        {
          return (TFallbackOptions) OptionsParser.Parse(typeof(TFallbackOptions), arguments);
        }
        catch (CommandLineException fallbackError)
        {
          output((fallbackError.Score > error.Score ? fallbackError : error).Message);
          output(HelpWriter.HelpHint(typeof(TOptions)));
          return default(TResult);
        }
      }
    }
  }
}
