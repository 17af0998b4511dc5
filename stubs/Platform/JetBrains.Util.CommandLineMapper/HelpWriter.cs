// Stand-in for the command-line mapper's help: for each option class, its usage and its options, commands and groups
// with their help texts, then the usage examples written back as command lines, then the closing texts. Filtered
// options, commands and examples are left out. Help texts have ${FormattedKey}, ${DefaultValue} and ${Type.Member}
// (a constant of a class of the options' assembly) filled in.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using JetBrains.Util.CommandLineMapper.Attributes;

namespace JetBrains.Util.CommandLineMapper
{
  internal sealed class HelpWriter
  {
    private static readonly string[] ourHelpKeys = {"-h", "--help", "-?", "/?"};
    private static readonly Regex ourConstantReference = new Regex(@"\$\{(?<type>\w+)\.(?<member>\w+)\}");
    private readonly StringBuilder myText = new StringBuilder();
    private readonly List<OptionsType> myAdvanced = new List<OptionsType>();

    /// <summary>True for no arguments, a help key or the help command; the topic is the command asked about, if any.</summary>
    public static bool IsHelpRequest(Type optionsType, string[] arguments, out string topic)
    {
      var type = OptionsType.Of(optionsType);
      var keyed = arguments.TakeWhile(a => a != "--").ToList();
      topic = null;
      if (arguments.Length == 0)
        return true;
      if (type.Attribute<SupportsHelpKeysAttribute>() != null && keyed.Any(a => ourHelpKeys.Contains(a)))
        return true;
      if (type.Attribute<SupportsHelpCommandAttribute>() == null || !string.Equals(keyed.FirstOrDefault(), "help", StringComparison.OrdinalIgnoreCase))
        return false;
      topic = keyed.Skip(1).FirstOrDefault();
      return true;
    }

    public static string HelpHint(Type optionsType) =>
      $"Run '{AppName(optionsType)} {(OptionsType.Of(optionsType).Attribute<SupportsHelpCommandAttribute>() != null ? "help" : "--help")}' for the usage.";

    /// <summary>The first program name whose filter, if any, supports this system.</summary>
    public static string AppName(Type optionsType) =>
      optionsType.GetCustomAttributes(typeof(AppNameAttribute), false).Cast<AppNameAttribute>()
        .FirstOrDefault(a => a.FilterType == null || ((GlobalOptionFilterBaseAttribute) Activator.CreateInstance(a.FilterType)).Supported)?.Name
      ?? optionsType.Name;

    /// <summary>The help of a command when the topic names one of the first class's commands, else of all the classes.</summary>
    public static string Write(string topic, params Type[] optionsTypes)
    {
      var writer = new HelpWriter();
      var root = OptionsType.Of(optionsTypes[0]);
      var command = root.Members.Where(m => m.Group is CommandGroupAttribute).SelectMany(m => m.Alternatives)
        .FirstOrDefault(a => string.Equals(a.CommandName, topic, StringComparison.OrdinalIgnoreCase));
      if (command != null)
      {
        writer.Line(0, $"Usage: {AppName(root.Type)} {CommandSyntax(command)}", command.Attribute<CommandDefinitionAttribute>().HelpText);
        writer.Members(command, 2);
        writer.Examples(command.Type, root);
        return writer.myText.ToString();
      }

      foreach (var type in optionsTypes.Select(OptionsType.Of))
      {
        var definition = type.Attribute<ImplicitGroupDefinitionAttribute>();
        if (definition != null)
          writer.Line(0, definition.Name, definition.HelpText);
        writer.Line(0, $"Usage: {AppName(type.Type)} {Usage(type)}", null);
        writer.Members(type, 2);
        foreach (var advanced in writer.myAdvanced)
        {
          writer.Line(0, advanced.Attribute<AdvancedOptionsAttribute>().Name + " options:", null);
          writer.Members(advanced, 2);
        }
        writer.myAdvanced.Clear();
        writer.myText.Append('\n');
      }
      foreach (var type in optionsTypes)
        writer.Examples(type, root);
      foreach (var epilog in optionsTypes.SelectMany(Methods<HelpEpilogAttribute>))
      {
        var builder = new FormattedTextBuilder();
        epilog.Invoke(null, new object[] {builder});
        writer.myText.Append(builder).Append('\n');
      }
      return writer.myText.ToString();
    }

    private static string Usage(OptionsType type)
    {
      var parts = type.Members.Where(m => m.Group != null && !(m.Group is JetBrains.CommandLine.Interop.Attributes.ExplicitGroupAttribute))
        .Select(m => m.Group.IsRequired ? m.Group.Name : "[" + m.Group.Name + "]").ToList();
      parts.Add("[options]");
      return string.Join(" ", parts);
    }

    private static string CommandSyntax(OptionsType command) =>
      string.Join(" ", new[] {command.CommandName, "[options]"}.Concat(command.Members
        .Where(m => m.Option != null && m.Option.Key == null).OrderBy(m => m.Option.Index)
        .Select(m => m.Option.IsRequired || m.Option is NonKeyedTailAttribute ? m.Option.SymbolicValue : "[" + m.Option.SymbolicValue + "]")));

    private void Members(OptionsType type, int indent)
    {
      foreach (var member in type.Members)
      {
        var option = member.Option;
        if (option != null)
          Line(indent, Syntax(option), Expand(option.HelpText, option.Name, option.Default, member.Field.DeclaringType));
        else if (member.IsSubOptions)
        {
          var nested = member.Alternatives[0];
          if (nested.Attribute<AdvancedOptionsAttribute>() != null)
            myAdvanced.Add(nested);
          else
            Members(nested, indent);
        }
        else if (member.Group is CommandGroupAttribute)
        {
          Line(indent, "Commands:", null);
          foreach (var command in member.Alternatives)
          {
            Line(indent + 2, CommandSyntax(command), command.Attribute<CommandDefinitionAttribute>().HelpText);
            Members(command, indent + 6);
          }
          if (type.Attribute<SupportsHelpCommandAttribute>() != null)
            Line(indent + 2, "help [<command>]", "Show this help, or the help of the command");
        }
        else if (member.ExplicitKey != null)
        {
          var values = member.Alternatives.Select(a => a.Attribute<ExplicitGroupDefinitionAttribute>()).ToList();
          var key = "--" + member.ExplicitKey;
          Line(indent, key + "=<" + string.Join("|", values.Select(v => v.Value)) + ">", Expand(member.Group.HelpText, key, values.FirstOrDefault(v => v.IsDefault)?.Value, type.Type));
          foreach (var alternative in member.Alternatives)
          {
            var definition = alternative.Attribute<ExplicitGroupDefinitionAttribute>();
            Line(indent + 4, definition.Value + (definition.IsDefault ? " (default)" : "") + ":", null);
            Members(alternative, indent + 6);
          }
        }
        else
        {
          Line(indent, member.Group.Name + (member.Group.IsRequired ? "" : " (optional)") + ", one of:", member.Group.HelpText);
          foreach (var alternative in member.Alternatives)
          {
            var definition = alternative.Attribute<ImplicitGroupDefinitionAttribute>();
            Line(indent + 2, definition?.Name ?? alternative.Type.Name, definition?.HelpText);
            Members(alternative, indent + 4);
          }
        }
      }
    }

    private static string Syntax(OptionAttribute option)
    {
      if (option.Key == null)
        return option.SymbolicValue;
      var value = option.SymbolicValue ?? option.ValueSyntax;
      var syntax = option.Name + (option.IsFlag ? "" : option.EmptyValue != null ? "[=" + value + "]" : "=" + value);
      return option.Alias != null ? syntax + ", --" + option.Alias : syntax;
    }

    /// <summary>A ${Type.Member} reference that names no constant of a class of the context's assembly stays as it is.</summary>
    private static string Expand(string text, string key, object defaultValue, Type context) =>
      text == null ? null : ourConstantReference.Replace(text.Replace("${FormattedKey}", key).Replace("${DefaultValue}", defaultValue?.ToString() ?? "none"),
        match => ConstantValue(context.Assembly, match.Groups["type"].Value, match.Groups["member"].Value) ?? match.Value);

    private static string ConstantValue(Assembly assembly, string typeName, string memberName)
    {
      Type[] types;
      try
      {
        types = assembly.GetTypes();
      }
      catch (ReflectionTypeLoadException exception)
      {
        types = exception.Types.Where(t => t != null).ToArray();
      }
      var constant = types.Where(t => t.Name == typeName)
        .Select(t => t.GetField(memberName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static))
        .FirstOrDefault(f => f != null && f.IsLiteral);
      return constant == null ? null : Convert.ToString(constant.GetRawConstantValue(), CultureInfo.InvariantCulture);
    }

    private void Examples(Type type, OptionsType root)
    {
      var examples = Methods<UsageExamplesAttribute>(type)
        .SelectMany(m => ((IEnumerable) m.Invoke(null, null)).Cast<UsageExample>())
        .Where(e => e.Filter == null || e.Filter.Supported).ToList();
      if (examples.Count == 0)
        return;
      Line(0, "Examples:", null);
      foreach (var example in examples)
      {
        Line(2, example.Description, null);
        Line(4, AppName(root.Type) + " " + CommandLineOf(example.Options), null);
      }
      myText.Append('\n');
    }

    private static IEnumerable<MethodInfo> Methods<TAttribute>(Type type) =>
      type.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.DeclaredOnly)
        .Where(m => m.IsDefined(typeof(TAttribute), false));

    /// <summary>The options object written back as arguments: command words, keyed options, then the others.</summary>
    internal static string CommandLineOf(object options)
    {
      var words = new List<string>();
      var keyed = new List<string>();
      var positional = new SortedDictionary<int, string>();
      Write(options, words, keyed, positional);
      // An argument that starts with a dash would be read as a key: "--" ends the keys before them.
      var needsEnd = positional.Values.Any(v => v.Split(' ').Any(w => w.StartsWith("-")));
      return string.Join(" ", words.Concat(keyed).Concat(needsEnd ? new[] {"--"} : new string[0]).Concat(positional.Values));
    }

    private static void Write(object options, List<string> words, List<string> keyed, SortedDictionary<int, string> positional)
    {
      var type = OptionsType.Of(options.GetType());
      if (type.CommandName != null)
        words.Add(type.CommandName);
      foreach (var member in type.Members)
      {
        var value = member.Field.GetValue(options);
        if (value == null)
          continue;
        if (member.IsChoice)
        {
          if (member.ExplicitKey != null)
            keyed.Add("--" + member.ExplicitKey + "=" + OptionsType.Of(value.GetType()).Attribute<ExplicitGroupDefinitionAttribute>().Value);
          Write(value, words, keyed, positional);
          continue;
        }
        var option = member.Option;
        if (value.Equals(option.Default) || value.Equals(member.Field.FieldType.IsValueType ? Activator.CreateInstance(member.Field.FieldType) : ""))
          continue;
        if (option is NonKeyedTailAttribute)
          positional[option.Index] = (string) value;
        else if (option.Key == null)
          positional[option.Index] = CommandLineUtil.QuoteIfNeeded(option.Format(value));
        else
          keyed.Add(option.IsFlag ? option.Name : option.Name + "=" + CommandLineUtil.QuoteIfNeeded(option.Format(value)));
      }
    }

    private void Line(int indent, string text, string help)
    {
      myText.Append(' ', indent).Append(text).Append('\n');
      if (string.IsNullOrEmpty(help))
        return;
      foreach (var line in help.Split('\n'))
        myText.Append(' ', indent + 4).Append(line).Append('\n');
    }
  }
}
