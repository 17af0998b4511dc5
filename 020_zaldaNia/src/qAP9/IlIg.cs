namespace qAP9
{
  public interface IlIg
  {
    [Ohps]
    object xYm0([Ohps] object forNodeId);

    [Ohps]
    object JYm6([Ohps] object forItemId);

    [Ohps]
    object VYmv([Ohps] object forItemId);

    [Ohps]
    object uYmB([Ohps] object forNodeId);

    [Ohps]
    object NYmE([Ohps] object forNodeId);

    [Ohps]
    object iYme([Ohps] object forNodeId);
  }
}
