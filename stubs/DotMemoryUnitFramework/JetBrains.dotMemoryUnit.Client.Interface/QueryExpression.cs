// Stand-in for the memory unit-testing framework's query expression: its kind, its sense and its argument (a
// snapshot id, a snapshot pair, an origin, or names).
using System;

namespace JetBrains.dotMemoryUnit.Client.Interface
{
  [Serializable]
  public class QueryExpression : Query
  {
    public QueryExpression(ExpressionType expressionType, Operation operation, object argument)
    {
      ExpressionType = expressionType;
      Operation = operation;
      Argument = argument;
    }

    public ExpressionType ExpressionType { get; }

    public Operation Operation { get; }

    public object Argument { get; }

    public override string ToString() => $"{ExpressionType} {Operation} {(Argument is string[] names ? string.Join(", ", names) : Argument)}";
  }
}
