using System;

/// <summary>
/// Collection of global constants for ValteMex Toolset
/// </summary>
internal static class GlobalConstants
{
    /// <summary>
    /// DropDeadDate for Toolset
    /// </summary>
    public static readonly DateTime DropDeadDate = DateTime.MaxValue;
}
