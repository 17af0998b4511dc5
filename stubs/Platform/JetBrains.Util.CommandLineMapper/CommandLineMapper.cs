// Stand-in for the command-line mapper of an option class, over the mapper's parser and help: with its settings, the
// arguments that no option of the class takes can be left aside first.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using JetBrains.Util.CommandLineMapper.Attributes;

namespace JetBrains.Util.CommandLineMapper
{
  internal sealed class CommandLineMapper<T> : ICommandLineMapper<T>, IHelpGenerator, IOptionFormatter
  {
    private readonly MapperConfig myConfig;

    public CommandLineMapper(MapperConfig config)
    {
      myConfig = config;
    }

    public IHelpGenerator HelpGenerator => this;

    public IOptionFormatter OptionFormatter => this;

    public string GetHelp() => HelpWriter.Write(null, typeof(T));

    public T Map(ICommandLineParser parser) => Map(parser, null);

    public T Map(ICommandLineParser parser, Action<string> help)
    {
      var arguments = myConfig.IgnoresExcessiveArguments ? OwnArguments(parser.Arguments) : parser.Arguments;
      if (help != null && HelpWriter.IsHelpRequest(typeof(T), arguments, out var topic))
      {
        help(HelpWriter.Write(topic, typeof(T)));
        return default(T);
      }
      return (T) OptionsParser.Parse(typeof(T), arguments);
    }

    public string FormatName(LambdaExpression option)
    {
      var body = option.Body is UnaryExpression unary ? unary.Operand : option.Body;
      var field = (body as MemberExpression)?.Member;
      var attribute = (OptionAttribute) field?.GetCustomAttributes(typeof(OptionAttribute), true).FirstOrDefault();
      return attribute?.Name ?? field?.Name ?? option.ToString();
    }

    /// <summary>The keyed arguments that an option of the class takes, with their values.</summary>
    private static string[] OwnArguments(string[] arguments)
    {
      var keys = new HashSet<string>(OptionsType.Of(typeof(T)).Tree().SelectMany(t => t.Members)
        .Where(m => m.Option?.Key != null).SelectMany(m => new[] {m.Option.Key, m.Option.Alias}).Where(k => k != null), StringComparer.OrdinalIgnoreCase);
      var own = new List<string>();
      foreach (var argument in arguments.TakeWhile(a => a != "--"))
      {
        var key = argument.TrimStart('-', '/').Split('=')[0];
        if ((argument.StartsWith("-") || argument.StartsWith("/")) && keys.Contains(key))
          own.Add(argument);
      }
      return own.ToArray();
    }
  }
}
