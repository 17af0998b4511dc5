/*
 * Implements S3tx with four Q0iO overloads whose bodies are empty, so the shared Instance can be
 * passed wherever a tracer is required while all calls are ignored.
 */
namespace zxGs
{
  internal class NullTracer : S3tx
  {
    public static readonly NullTracer Instance = new NullTracer();

    public NullTracer()
    {
    }

    public void Q0iO(YxaD context, ox6I item, string message)
    {
    }

    public void Q0iO(YxaD context, zaldaNia.Graph.INode item, string message)
    {
    }

    public void Q0iO(YxaD context, txO9 item, string message)
    {
    }

    public void Q0iO(YxaD context, YxZ2 item, string message)
    {
    }
  }
}
