// Stand-in for the command-line mapper's parser: it reads the arguments as keyed options (--key=value, --key value,
// -key, or /key where the key is known) and arguments without a key ("--" ends the keys), chooses the option classes
// of the groups (by the command word, by an explicit group's key, or by trying each class of an implicit group), and
// fills new option objects: each option converted and checked, defaults set, required ones demanded.
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Util.CommandLineMapper.Attributes;

namespace JetBrains.Util.CommandLineMapper
{
  internal sealed class OptionsParser
  {
    private readonly List<Token> myTokens;
    private readonly Dictionary<OptionMember, OptionsType> myChoice;
    private readonly Dictionary<OptionMember, object> myValues = new Dictionary<OptionMember, object>();

    private OptionsParser(List<Token> tokens, Dictionary<OptionMember, OptionsType> choice)
    {
      myTokens = tokens;
      myChoice = choice;
    }

    /// <summary>A new object of the option class filled from the arguments; throws CommandLineException when they don't fit.</summary>
    public static object Parse(Type optionsType, string[] arguments)
    {
      var root = OptionsType.Of(optionsType);
      var tokens = Tokenize(arguments, root);
      CommandLineException best = null;
      foreach (var choice in Choices(root.Members.Where(m => m.IsChoice).ToList(), new Dictionary<OptionMember, OptionsType>(), tokens))
      {
        try
        {
          return new OptionsParser(tokens, choice).Map(root);
        }
        catch (CommandLineException error)
        {
          if (best == null || error.Score > best.Score)
            best = error;
        }
      }
      throw best ?? new CommandLineException("The arguments fit no options");
    }

    private static List<Token> Tokenize(string[] arguments, OptionsType root)
    {
      // Each known key, and whether it takes the next argument as its value when it has none after '='.
      var keys = new Dictionary<string, bool>(StringComparer.OrdinalIgnoreCase);
      foreach (var member in root.Tree().SelectMany(t => t.Members))
      {
        if (member.ExplicitKey != null)
          keys[member.ExplicitKey] = true;
        if (member.Option?.Key == null)
          continue;
        var takesNext = !member.Option.IsFlag && member.Option.EmptyValue == null;
        keys[member.Option.Key] = takesNext;
        if (member.Option.Alias != null)
          keys[member.Option.Alias] = takesNext;
      }

      var tokens = new List<Token>();
      var keysEnded = false;
      for (var i = 0; i < arguments.Length; i++)
      {
        var argument = arguments[i];
        string body = null;
        if (!keysEnded && argument == "--")
        {
          keysEnded = true;
          continue;
        }
        if (!keysEnded && argument.Length > 1 && argument[0] == '-')
          body = argument.TrimStart('-');
        else if (!keysEnded && argument.Length > 1 && argument[0] == '/' && keys.ContainsKey(argument.Substring(1).Split('=')[0]))
          body = argument.Substring(1);
        if (body == null)
        {
          tokens.Add(new Token(null, null, argument));
          continue;
        }
        var equals = body.IndexOf('=');
        var key = equals < 0 ? body : body.Substring(0, equals);
        var value = equals < 0 ? null : body.Substring(equals + 1);
        if (value == null && keys.TryGetValue(key, out var takesNext) && takesNext && i + 1 < arguments.Length && !IsKeyLike(arguments[i + 1]))
          value = arguments[++i];
        tokens.Add(new Token(key, value, argument));
      }
      return tokens;
    }

    private static bool IsKeyLike(string argument) => argument.Length > 1 && argument[0] == '-';

    /// <summary>Every way to choose the option classes of the pending groups, and of the groups in the classes chosen.</summary>
    private static IEnumerable<Dictionary<OptionMember, OptionsType>> Choices(List<OptionMember> pending, Dictionary<OptionMember, OptionsType> chosen, List<Token> tokens)
    {
      if (pending.Count == 0)
      {
        yield return chosen;
        yield break;
      }
      var member = pending[0];
      foreach (var alternative in Alternatives(member, tokens))
      {
        var next = new Dictionary<OptionMember, OptionsType>(chosen) {[member] = alternative};
        var more = (alternative?.Members.Where(m => m.IsChoice) ?? Enumerable.Empty<OptionMember>()).Concat(pending.Skip(1)).ToList();
        foreach (var choice in Choices(more, next, tokens))
          yield return choice;
      }
    }

    private static IEnumerable<OptionsType> Alternatives(OptionMember member, List<Token> tokens)
    {
      if (member.IsSubOptions)
        return member.Alternatives;

      if (member.Group is CommandGroupAttribute)
      {
        var word = tokens.FirstOrDefault(t => t.Key == null)?.Text;
        if (word == null)
          throw new CommandLineException("No command is given");
        var command = member.Alternatives.FirstOrDefault(a => Same(a.CommandName, word));
        if (command != null)
          return new[] {command};
        if (member.AllAlternatives.Any(a => Same(a.CommandName, word)))
          throw new CommandLineException($"The command '{word}' is not supported on this system") {Score = 1};
        throw new CommandLineException($"Unknown command '{word}'");
      }

      if (member.ExplicitKey != null)
      {
        var token = tokens.LastOrDefault(t => Same(t.Key, member.ExplicitKey));
        if (token == null)
        {
          var byDefault = member.Alternatives.FirstOrDefault(a => a.Attribute<ExplicitGroupDefinitionAttribute>().IsDefault);
          if (byDefault == null && member.Group.IsRequired)
            throw new CommandLineException($"Missing required option --{member.ExplicitKey}");
          return new[] {byDefault};
        }
        var chosen = member.Alternatives.FirstOrDefault(a => Same(a.Attribute<ExplicitGroupDefinitionAttribute>().Value, token.Value));
        if (chosen != null)
          return new[] {chosen};
        if (member.AllAlternatives.Any(a => Same(a.Attribute<ExplicitGroupDefinitionAttribute>().Value, token.Value)))
          throw new CommandLineException($"'{token.Value}' for --{member.ExplicitKey} is not supported on this system") {Score = 1};
        throw new CommandLineException($"Invalid value '{token.Value}' for --{member.ExplicitKey}") {Score = 1};
      }

      return member.Group.IsRequired ? member.Alternatives : member.Alternatives.Concat(new OptionsType[] {null});
    }

    private object Map(OptionsType root)
    {
      var keyed = new Dictionary<string, OptionMember>(StringComparer.OrdinalIgnoreCase);
      var positional = new Dictionary<int, OptionMember>();
      var selectorKeys = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
      OptionMember tail = null;
      var hasCommand = false;
      var members = Chosen(root).SelectMany(t => t.Members).ToList();
      foreach (var member in members)
      {
        if (member.ExplicitKey != null)
          selectorKeys.Add(member.ExplicitKey);
        hasCommand |= member.Group is CommandGroupAttribute;
        if (member.Option is NonKeyedTailAttribute)
          tail = member;
        else if (member.Option?.Key != null)
        {
          keyed[member.Option.Key] = member;
          if (member.Option.Alias != null)
            keyed[member.Option.Alias] = member;
        }
        else if (member.Option != null)
          positional[member.Option.Index] = member;
      }

      var score = (hasCommand ? 1 : 0) + myTokens.Count(t => t.Key != null && (keyed.ContainsKey(t.Key) || selectorKeys.Contains(t.Key)));
      try
      {
        var words = new List<string>();
        foreach (var token in myTokens)
        {
          if (token.Key == null)
            words.Add(token.Text);
          else if (!selectorKeys.Contains(token.Key))
          {
            if (!keyed.TryGetValue(token.Key, out var member))
              throw new CommandLineException($"Unknown option '{token.Text}'");
            myValues[member] = KeyedValue(member.Option, token);
          }
        }

        var tailWords = new List<string>();
        for (var index = hasCommand ? 1 : 0; index < words.Count; index++)
        {
          if (positional.TryGetValue(index, out var member))
            myValues[member] = member.Option.Convert(words[index]);
          else if (tail != null && index >= tail.Option.Index)
            tailWords.Add(words[index]);
          else
            throw new CommandLineException($"Unexpected argument '{words[index]}'");
        }
        if (tailWords.Count > 0)
          myValues[tail] = string.Join(" ", tailWords.Select(CommandLineUtil.QuoteIfNeeded));

        var missing = members.FirstOrDefault(m => m.Option != null && m.Option.IsRequired && !myValues.ContainsKey(m));
        if (missing != null)
          throw new CommandLineException($"Missing required {(missing.Option.Key != null ? "option" : "argument")} {missing.Option.Name}");
        return Create(root);
      }
      catch (CommandLineException error)
      {
        error.Score = score;
        throw;
      }
    }

    private static object KeyedValue(OptionAttribute option, Token token)
    {
      if (token.Value != null)
        return option.Convert(token.Value);
      if (option.IsFlag)
        return true;
      if (option.EmptyValue != null)
        return option.Convert(option.EmptyValue);
      throw new CommandLineException($"The option {option.Name} needs a value");
    }

    /// <summary>The root and the option classes chosen below it.</summary>
    private IEnumerable<OptionsType> Chosen(OptionsType type)
    {
      yield return type;
      foreach (var member in type.Members.Where(m => m.IsChoice))
        if (myChoice[member] != null)
          foreach (var chosen in Chosen(myChoice[member]))
            yield return chosen;
    }

    private object Create(OptionsType type)
    {
      var instance = Activator.CreateInstance(type.Type, true);
      foreach (var member in type.Members)
      {
        if (member.IsChoice)
        {
          if (myChoice[member] != null)
            member.Field.SetValue(instance, Create(myChoice[member]));
        }
        else if (myValues.TryGetValue(member, out var value))
          member.Field.SetValue(instance, value);
        else if (member.Option.Default != null)
          member.Field.SetValue(instance, member.Option.Default);
      }
      return instance;
    }

    private static bool Same(string a, string b) => string.Equals(a, b, StringComparison.OrdinalIgnoreCase);

    private sealed class Token
    {
      public Token(string key, string value, string text)
      {
        Key = key;
        Value = value;
        Text = text;
      }

      /// <summary>Null for an argument without a key.</summary>
      public string Key { get; }

      public string Value { get; }

      public string Text { get; }
    }
  }
}
