/// <summary>
/// Этапы гиперпространственного прыжка. Empty и NoWarp - прыжка нет.
/// </summary>
public enum WarpingState
{
    Empty = 0,
    /// <summary>
    /// Alias of Empty: both names are zero and compare equal.
    /// </summary>
    NoWarp = Empty,
    Jump1_Start = 1,
    Jump2 = 2,
    Jump3_Finish = 3,
    Jump4_NewJump = 4,
    Jump5 = 5,
    Jump6_Finish = 6,
    Jump7_StartExit = 7
}
