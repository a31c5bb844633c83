/// <summary>
/// The kind of update the server asks for (its first three values come from the server's data).
/// </summary>
public enum UpdateType
{
    Undefined,
    Package,
    HotUpdate,
    /// <summary>
    /// A major version: the update may be skipped.
    /// </summary>
    MAJOR,
    /// <summary>
    /// The server's reply could not be read.
    /// </summary>
    JSON
}
