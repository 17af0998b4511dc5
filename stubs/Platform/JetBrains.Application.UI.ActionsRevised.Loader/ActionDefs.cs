// Stand-in for the platform's loader of action definitions: an action's definition is made from its handler's class
// (all of them: from the actions of the loaded assemblies). Its
// id is the one its attribute gives, else the class's name less "Action"; a class that neither executes nor is checked,
// or whose constructor takes other actions, is a group, whose entries are its constructor's actions in order (each
// separator an entry of its own, an ActionSeparator). Ids are looked up among the definitions made, then among the loaded assemblies' actions.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.Application.UI.ActionsRevised.Menu;

namespace JetBrains.Application.UI.ActionsRevised.Loader
{
  public class ActionDefs : IActionDefs
  {
    private readonly Dictionary<Type, ActionDef> myDefs = new Dictionary<Type, ActionDef>();

    public IActionDefWithId GetActionDef<TAction>() where TAction : IAction => GetActionDef(typeof(TAction));

    public IActionDefWithId TryGetActionDef<TAction>() where TAction : IAction => GetActionDef(typeof(TAction));

    public IActionDefWithId GetActionDefById(string actionId)
    {
      lock (myDefs)
      {
        var made = myDefs.Values.FirstOrDefault(def => def.ActionId == actionId);
        if (made != null)
          return made;
      }
      var type = AppDomain.CurrentDomain.GetAssemblies().Where(assembly => !assembly.IsDynamic).SelectMany(TypesOf)
        .FirstOrDefault(t => IsAction(t) && IdOf(t) == actionId);
      return type != null ? GetActionDef(type) : throw new InvalidOperationException($"No action has the id {actionId}");
    }

    IActionDefWithId IActionDefs.GetActionDef(Type actionType) => GetActionDef(actionType);

    public ActionDef GetActionDef(Type type)
    {
      lock (myDefs)
        if (myDefs.TryGetValue(type, out var made))
          return made;
      var constructor = type.GetConstructors().OrderByDescending(c => c.GetParameters().Length).FirstOrDefault();
      var entries = constructor?.GetParameters().Where(p => typeof(IAction).IsAssignableFrom(p.ParameterType)).ToList() ?? new List<ParameterInfo>();
      var isGroup = entries.Count > 0 || !(typeof(IExecutableAction).IsAssignableFrom(type) || typeof(ICheckableAction).IsAssignableFrom(type));
      var def = type == typeof(JetBrains.Application.UI.Actions.MenuGroups.Separator) ? new ActionSeparator(type, IdOf(type))
        : isGroup ? new ActionGroupDef(type, IdOf(type)) : (ActionDef) new ExecutableActionDef(type, IdOf(type));
      lock (myDefs)
        myDefs[type] = def;
      if (def is ActionGroupDef group)
        foreach (var entry in entries)
          group.RawChildren.Add(GetActionDef(entry.ParameterType));
      return def;
    }

    /// <summary>The definitions of all the actions and groups of the loaded assemblies.</summary>
    public IEnumerable<ActionDef> GetAllActionDefs() =>
      AppDomain.CurrentDomain.GetAssemblies().Where(assembly => !assembly.IsDynamic).SelectMany(TypesOf)
        .Where(t => IsAction(t) && !t.IsInterface && !t.ContainsGenericParameters).Select(GetActionDef).ToList();

    /// <summary>A class of an action; one whose members name an assembly that can't be loaded here is none.</summary>
    private static bool IsAction(Type type)
    {
      try
      {
        return typeof(IAction).IsAssignableFrom(type) && !type.IsAbstract;
      }
      catch (TypeLoadException)
      {
        return false;
      }
    }

    private static IEnumerable<Type> TypesOf(Assembly assembly)
    {
      try
      {
        return assembly.GetTypes();
      }
      catch (ReflectionTypeLoadException exception)
      {
        return exception.Types.Where(t => t != null);
      }
    }

    private static string IdOf(Type type)
    {
      var id = type.GetCustomAttribute<ActionAttribute>()?.ActionId ?? type.GetCustomAttribute<ActionGroupAttribute>()?.ActionId;
      if (id != null)
        return id;
      return type.Name.EndsWith("Action") ? type.Name.Substring(0, type.Name.Length - "Action".Length) : type.Name;
    }

    /// <summary>The definition of an action: its id and its handler's class.</summary>
    public class ActionDef : IActionDefWithId
    {
      public ActionDef(Type handlerType, string actionId)
      {
        HandlerType = handlerType;
        ActionId = actionId;
      }

      public Type HandlerType { get; }

      public string ActionId { get; }

      /// <summary>The handler's class as the parts catalogue has it.</summary>
      public JetBrains.Application.Parts.PartCatalogueType Part => new JetBrains.Application.Parts.PartCatalogueType(HandlerType);

      public override string ToString() => ActionId;
    }

    /// <summary>The definition of an action that runs.</summary>
    public class ExecutableActionDef : ActionDef, IActionDef
    {
      public ExecutableActionDef(Type handlerType, string actionId) : base(handlerType, actionId)
      {
      }
    }

    /// <summary>The definition of an action group.</summary>
    public class ActionGroupDef : ActionDef, IActionGroupDef
    {
      public ActionGroupDef(Type handlerType, string actionId) : base(handlerType, actionId)
      {
      }

      public IList<IActionNodeDef> RawChildren { get; } = new List<IActionNodeDef>();
    }
  }
}
