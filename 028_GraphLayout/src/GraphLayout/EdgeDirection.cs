/*
 * Enumeration of edge directions; only Both is declared, with value 2.
 */
namespace GraphLayout
{
    public enum EdgeDirection
    {
        Both = 2,
    }
}
