/// <summary>
/// Параметр предмета в информационной панели.
/// </summary>
internal enum InfoParameterType
{
    /// <summary>
    /// First member, so it is the default value of the type.
    /// </summary>
    Empty,
    Volume,
    CPU,
    PowerGrid,
    NeededCPU,
    NeededPowerGrid,
    NeededEnergyForRun,
    Cooldown,
    WorkingTime,
    SlotLevel,
    Signature,
    Skill,
    IsExternalEquipment,
    IsInternalEquipment
}
