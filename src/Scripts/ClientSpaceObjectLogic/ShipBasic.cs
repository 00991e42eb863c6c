using System.Collections.Generic;
using System.Linq;
using SqlAdapter;
using UnityEngine;

/// <summary>
/// Корабль на клиенте: свой, чужой, бот или корабль на платформе дока.
/// </summary>
internal class ShipBasic
{
    internal int ShipId;
    internal string ShipName;
    internal string ShipType;
    internal int ViewType;
    internal int HangarNumber;

    internal string CharacterName;
    internal Corporation Corporation;
    internal string CorporationName;
    internal bool InStation;
    internal bool IsBot;

    private ShipCurrentValues _shipCurrentValues = new ShipCurrentValues();

    /// <summary>
    /// Текущие значения корабля. Новые значения с сервера запоминают изменение для показа (UpdateCurrentValues).
    /// </summary>
    internal ShipCurrentValues ShipCurrentValues
    {
        get { return _shipCurrentValues; }
        set
        {
            UpdateCurrentValues = new ShipCurrentValues
            {
                CurrentArmor = value.CurrentArmor - _shipCurrentValues.CurrentArmor,
                CurrentShield = value.CurrentShield - _shipCurrentValues.CurrentShield,
                CurrentEnergy = value.CurrentEnergy - _shipCurrentValues.CurrentEnergy,
                CurrentFuel = value.CurrentFuel - _shipCurrentValues.CurrentFuel
            };
            _shipCurrentValues = value;
        }
    }

    /// <summary>
    /// Изменения значений (попадания, лечение), которые нужно показать над кораблем.
    /// </summary>
    internal ShipCurrentValues UpdateCurrentValues;

    internal List<ShipEquipment> UserShipEquipment = new List<ShipEquipment>();

    internal Move Move;

    internal float CurrentX;
    internal float CurrentY;
    internal float CurrentAngle;
    internal Vector2 CurrentPosition;
    internal Vector2 DestinationPoint;

    internal ShipScriptStateEnum ShipScriptState = ShipScriptStateEnum.Empty;

    internal int StandingForPlayer;
    internal bool StandingNeedUpdate;

    internal bool WithGameObject;

    internal bool IsCurrentPlayer
    {
        get
        {
            return !IsBot && MainDataModel.CurrentCharacter != null && CharacterName == MainDataModel.CurrentCharacter.Name;
        }
    }

    internal int ArmorMax
    {
        get { return StaticValues.GetMaxArmor(ShipType, UserShipEquipment); }
    }

    internal int ShieldMax
    {
        get { return StaticValues.GetMaxShield(UserShipEquipment); }
    }

    internal int EnergyMax
    {
        get { return StaticValues.GetMaxEnergy(UserShipEquipment); }
    }

    internal ShipBasic()
    {
    }

    /// <param name="isDockView">Корабль только для показа на платформе дока: без движения.</param>
    internal ShipBasic(Ship ship, Character character, bool isBot = false, bool isDockView = false)
    {
        IsBot = isBot;
        CharacterName = character.Name;
        CorporationName = character.CorporationName;
        Corporation = string.IsNullOrEmpty(character.CorporationName) ? null : new Corporation { Name = character.CorporationName };
        InStation = isDockView || character.InStation;

        CurrentX = (float)character.X;
        CurrentY = (float)character.Y;
        CurrentPosition = new Vector2(CurrentX, CurrentY);
        DestinationPoint = CurrentPosition;

        ReCalculateValues(ship);
        CurrentAngle = (float)ship.CurrentAngle;

        if (!isDockView)
        {
            Move = new Move(CharacterName, ShipName, CurrentPosition,
                StaticValues.GetMaxSpeed(UserShipEquipment),
                (float)StaticValues.GetInertia(ShipType),
                CurrentAngle,
                (float)StaticValues.GetAngleVelocity(ShipType),
                false);
        }
    }

    /// <summary>
    /// Обновить корабль по данным сервера.
    /// </summary>
    internal void ReCalculateValues(Ship ship)
    {
        ShipId = ship.Id;
        ShipName = ship.Name;
        ShipType = ship.Type;
        ViewType = StaticValues.GetViewType(ship.Type);
        HangarNumber = ship.HangarNumber;
        UserShipEquipment = ship.UserShipEquipment ?? new List<ShipEquipment>();

        _shipCurrentValues = new ShipCurrentValues
        {
            CharacterName = CharacterName,
            ShipName = ShipName,
            CurrentArmor = ship.Armor,
            CurrentShield = ship.Shield,
            CurrentEnergy = ship.CurrentEnergy,
            CurrentFuel = ship.CurrentFuel
        };

        if (Move != null)
        {
            Move.ShipName = ShipName;
        }
    }

    /// <summary>
    /// Выход из игры в космосе: запрос на уход корабля в гиперпространство.
    /// </summary>
    internal void ExitGameJump()
    {
        MainController.AppServerClient.send(CommandEnum.JumpExit, CharacterName);
    }

    /// <summary>
    /// Доля оставшегося времени от startTicks до finishTicks по времени сервера (1 - начало, 0 - окончание).
    /// Пока интервал не задан (finishTicks не больше startTicks), отсчет не начат.
    /// </summary>
    /// <param name="isElapsed">Вернуть прошедшую долю (0 - начало, 1 - окончание).</param>
    internal static float GetCooldownProgress(long startTicks, long finishTicks, bool isElapsed = false)
    {
        float elapsed = 0f;
        if (finishTicks > startTicks)
        {
            elapsed = Mathf.Clamp((float)(MainController.GetCurrentTimeTicks() - startTicks) / (finishTicks - startTicks), 0f, 1f);
        }

        return isElapsed ? elapsed : 1f - elapsed;
    }

    /// <summary>
    /// Координаты звездной системы на карте.
    /// </summary>
    internal static Vector2 GetSystemLocationBySystemId(int systemId)
    {
        var system = MainDataModel.StarSystems.FirstOrDefault(s => s.SystemsID == systemId);
        if (system == null)
        {
            return new Vector2();
        }

        return new Vector2((float)system.X, (float)system.Y);
    }
}
