// Stand-in for the platform's protocol model of the actions: registers the readers and writers of the values it
// declares (the requests to update an action and the descriptions of actions evaluated) with a protocol's serializers.
using System.Collections.Generic;

namespace JetBrains.Platform.RdFramework.Actions
{
  public static class ActionsModel
  {
    public static void RegisterDeclaredTypesSerializers(ISerializers serializers)
    {
      serializers.Register((ctx, reader) =>
      {
        var actionId = reader.ReadString();
        var count = reader.ReadInt32();
        var dataContext = new List<object>(count);
        for (var i = 0; i < count; i++)
          dataContext.Add(ctx.Serializers.Read<object>(ctx, reader));
        return new ActionUpdateRequest(dataContext, actionId);
      }, (ctx, writer, value) =>
      {
        writer.Write(value.ActionId);
        writer.Write(value.DataContext.Count);
        foreach (var constant in value.DataContext)
          ctx.Serializers.Write(ctx, writer, constant);
      });
      serializers.Register((ctx, reader) => new EvaluatedActionDescriptor(reader.ReadString(), reader.ReadBoolean(), reader.ReadNullness() ? reader.ReadString() : null),
        (ctx, writer, value) =>
        {
          writer.Write(value.ActionId);
          writer.Write(value.Available);
          writer.Write(value.Text != null);
          if (value.Text != null)
            writer.Write(value.Text);
        });
    }
  }
}
