using SqlAdapter;

/// <summary>
/// Фоновый объект текущей локации (звезда, планета, пояс астероидов).
/// </summary>
internal static class SystemSpaceObjectBackground
{
    internal static InstanceBackgroundType ObjectType;

    internal static int ObjectSubType;

    /// <summary>
    /// Локация на подорбите: объект виден ближе.
    /// </summary>
    internal static bool IsSubOrbit;

    internal static void SetNewObjectType(InstanceBackgroundType objectType, int objectSubType, bool isSubOrbit)
    {
        ObjectType = objectType;
        ObjectSubType = objectSubType;
        IsSubOrbit = isSubOrbit;
    }
}
