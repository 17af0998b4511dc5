namespace System.Runtime.CompilerServices
{
    /// <summary>
    /// Internal copy of the marker of init-only setters, which the records of this assembly need on .NET Framework.
    /// </summary>
    internal static class IsExternalInit
    {
    }
}
