// Stand-in for the platform's alter action: a request run without a commit of its own.
namespace JetBrains.Application.Alter
{
  public sealed class AlterAction : IAlterRunnable
  {
    public AlterAction(IAlterRequest request)
    {
      Request = request;
    }

    public IAlterRequest Request { get; }

    public void Accept(IAlterRunnableVisitor visitor) => visitor.Visit(this);
  }
}
