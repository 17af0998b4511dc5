// Stand-in for the platform's commit of an alter request to the alters' history.

namespace JetBrains.Application.Alter
{
  /// <summary>A request committed on top of its parent revision, as the revision it makes.</summary>
  public sealed class AlterCommit : IAlterRunnable
  {
    public AlterCommit(AlterRevisionId id, AlterRevisionId parent, IAlterRequest request, string message)
    {
      Id = id;
      Parent = parent;
      Request = request;
      Message = message;
    }

    public AlterRevisionId Id { get; }

    public AlterRevisionId Parent { get; }

    public IAlterRequest Request { get; }

    public IAlterRequest AlterRequest => Request;

    public void Accept(IAlterRunnableVisitor visitor) => visitor.Visit(this);

    /// <summary>May be null.</summary>
    public string Message { get; }
  }
}
