/*
 * Two factory methods, one taking a sequence and one a params array, each create a new
 * v386<object>, pass every element in order to Q38v as both of its arguments, and return that
 * object as Fx5n?.
 */
namespace zxGs;

using System.Collections.Generic;

public static class ASxR
{
    [Fxfb]
    public static Fx5n? USxG([Fxfb] IEnumerable<Fx5n?> handlers)
    {
        v386<object> dictionary = new v386<object>();
        foreach (Fx5n? gen in handlers)
        {
            // The null-forgiving operator only silences the nullable warning; a null element is
            // still passed through as is.
            dictionary.Q38v(gen!, gen!);
        }
        return dictionary;
    }

    [Fxfb]
    public static Fx5n? nSxK([Fxfb] params Fx5n?[] handlers)
    {
        v386<object> dictionary = new v386<object>();
        Fx5n?[] array = handlers;
        int i = 0;
        while (i < array.Length)
        {
            Fx5n? gen = array[i];
            dictionary.Q38v(gen!, gen!);
            i++;
        }
        return dictionary;
    }
}
