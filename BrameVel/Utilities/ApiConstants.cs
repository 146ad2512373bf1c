namespace BrameVel.Utilities
{
    /// <summary>
    /// Credentials of the server's service account that the panel signs in with for its token.
    /// </summary>
    public static class ApiConstants
    {
        public const string APIPassword = "Qu1ckb00k!Panel";
    }
}
