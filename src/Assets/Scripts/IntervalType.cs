/// <summary>
/// Участок движения (Move). motion и braking - прежние имена fullSpeed и breakingdown.
/// </summary>
public enum IntervalType
{
    stop = 0,
    speedup = 1,
    fullSpeed = 2,
    breakingdown = 3,
    /// <summary>
    /// These aliases share values with fullSpeed and breakingdown, so a switch cannot list both
    /// names of a pair as cases.
    /// </summary>
    motion = fullSpeed,
    braking = breakingdown
}
