/*
 * Enumeration of scaling modes: None is 0 and Auto is 3.
 */
namespace GraphLayout
{
    public enum ScalingMode
    {
        None = 0,
        Auto = 3,
    }
}
