// Stand-in for the platform's protocol request to execute an action: the action's id and the data context's constants
// that the IDE sends; whether the action was available and whether it ran are filled in where it runs (they stay on
// that side: the request is sent as its id and constants).
using System;
using System.Collections.Generic;
using JetBrains.Collections.Viewable;
using JetBrains.Util.PersistentMap;

namespace JetBrains.Platform.RdFramework.Actions
{
  public class ActionExecuteRequest
  {
    [NonSerialized] private IOptProperty<bool> myAvailable;
    [NonSerialized] private IOptProperty<bool> myResult;

    public ActionExecuteRequest()
    {
    }

    /// <summary>The constants are the protocol's data constants of the IDE's data context.</summary>
    public ActionExecuteRequest(IReadOnlyList<object> dataContext, string actionId)
    {
      DataContext = dataContext;
      ActionId = actionId;
    }

    public IReadOnlyList<object> DataContext { get; private set; }

    public string ActionId { get; private set; }

    public IOptProperty<bool> Available => myAvailable ?? (myAvailable = new OptProperty<bool>());

    public IOptProperty<bool> Result => myResult ?? (myResult = new OptProperty<bool>());

    /// <summary>Reads the id, then the constants through the registry of the protocol's serializers.</summary>
    public static ActionExecuteRequest Read(SerializationCtx ctx, UnsafeReader reader)
    {
      var actionId = reader.ReadString();
      var count = reader.ReadInt32();
      var dataContext = new List<object>(count);
      for (var i = 0; i < count; i++)
        dataContext.Add(ctx.Serializers.Read<object>(ctx, reader));
      return new ActionExecuteRequest(dataContext, actionId);
    }

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, ActionExecuteRequest value)
    {
      writer.Write(value.ActionId);
      writer.Write(value.DataContext.Count);
      foreach (var constant in value.DataContext)
        ctx.Serializers.Write(ctx, writer, constant);
    }
  }
}
