// Stand-in for the host program's length of a model period.
namespace ModelMakerEngine
{
    public enum timeStep
    {
        Month, Quarter, Year
    }
}
