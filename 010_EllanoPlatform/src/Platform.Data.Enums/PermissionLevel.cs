namespace Ellano.Platform.Data.Enums
{
    /// <summary>
    /// What an identity may do; stored per identity in the platform's identities table.
    /// </summary>
    public enum PermissionLevel
    {
        None = 0,
        Read = 1,
        Write = 2,
        Admin = 3
    }
}
