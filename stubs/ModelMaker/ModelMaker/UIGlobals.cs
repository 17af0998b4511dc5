// Stand-in for the host program's user-interface settings.
namespace ModelMaker
{
    public static class UIGlobals
    {
        public static bool SuppressAlerts { get; set; }
    }
}
