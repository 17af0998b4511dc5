// Stand-in for the host program's time axes.
namespace ModelMakerEngine
{
    public enum TimeAxis
    {
        SimTime
    }
}
