// Stand-in for the command-line mapper's view of an option class: its fields that are options or groups, with those of
// its base classes, in help order, leaving out those a filter rules out on this system.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using JetBrains.Util.CommandLineMapper.Attributes;

namespace JetBrains.Util.CommandLineMapper
{
  internal sealed class OptionsType
  {
    private static readonly Dictionary<Type, OptionsType> ourTypes = new Dictionary<Type, OptionsType>();
    private IList<OptionMember> myMembers;

    private OptionsType(Type type)
    {
      Type = type;
    }

    public static OptionsType Of(Type type)
    {
      lock (ourTypes)
      {
        if (!ourTypes.TryGetValue(type, out var optionsType))
          ourTypes[type] = optionsType = new OptionsType(type);
        return optionsType;
      }
    }

    public Type Type { get; }

    /// <summary>Read on first use, since option classes may refer to each other.</summary>
    public IList<OptionMember> Members => myMembers ?? (myMembers = ReadMembers());

    public bool IsSupported => GlobalOptionFilterBaseAttribute.Allows(Type);

    public string CommandName => Attribute<CommandDefinitionAttribute>()?.Name;

    public T Attribute<T>() where T : Attribute => (T) Type.GetCustomAttributes(typeof(T), false).FirstOrDefault();

    /// <summary>This class and the option classes that can be chosen below it.</summary>
    public IEnumerable<OptionsType> Tree()
    {
      var seen = new List<OptionsType>();
      var pending = new Stack<OptionsType>(new[] {this});
      while (pending.Count > 0)
      {
        var type = pending.Pop();
        if (seen.Contains(type))
          continue;
        seen.Add(type);
        foreach (var alternative in type.Members.SelectMany(m => m.Alternatives))
          pending.Push(alternative);
      }
      return seen;
    }

    private IList<OptionMember> ReadMembers()
    {
      var hierarchy = new List<Type>();
      for (var type = Type; type != null && type != typeof(object); type = type.BaseType)
        hierarchy.Insert(0, type);
      var declaration = 0;
      return hierarchy
        .SelectMany(type => type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
        .Where(GlobalOptionFilterBaseAttribute.Allows)
        .Select(field => OptionMember.Of(field, declaration++))
        .Where(member => member != null)
        .OrderBy(member => member.Order).ThenBy(member => member.Declaration)
        .ToList();
    }
  }
}
