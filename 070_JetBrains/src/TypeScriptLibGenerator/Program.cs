/*
 * Console entry point whose Main ignores its arguments and does nothing.
 */
namespace TypeScriptLibGenerator
{
    class Program
    {
        static void Main(string[] args)
        {
        }
    }
}
