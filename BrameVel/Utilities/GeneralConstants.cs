namespace BrameVel.Utilities
{
    /// <summary>
    /// Server versions the app compares with.
    /// </summary>
    public static class GeneralConstants
    {
        public const string WebAppVersion_V8 = "8.0.0.0";
    }
}
