/*
 * Declares an internal class whose static Initialize method takes no arguments and does nothing.
 */
using System.Runtime.CompilerServices;
using System.Reflection.Emit;

internal class Module1
{
    internal static void Initialize()
    {
    }
}
