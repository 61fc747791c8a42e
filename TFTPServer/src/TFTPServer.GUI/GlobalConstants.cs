/// <summary>
/// Exposes one shared date constant set to DateTime.MaxValue, a value that no real clock time ever
/// reaches.
/// </summary>
internal static class GlobalConstants
{
    public static readonly System.DateTime DropDeadDate = System.DateTime.MaxValue;
}
