/*
 * Drives the on-screen view of one ship from its ShipBasic data object (ThisShip), which must be
 * assigned before Update does anything. OnEnable checks the inspector references. For ships not
 * tagged Player, Start places the ship, sizes the selection frame and collects the beam line
 * renderers. Each frame, Update switches the shield, jets and thrusters, advances movement through
 * ShipMoveUpdate, updates the frame and name text, and calls ModuleWorkUpdate. ModuleWorkUpdate
 * shows floating hit numbers for pending value changes, aims external modules and draws laser
 * beams at targets resolved by SetTargetObjectForModule, and starts scan effects. Ships whose
 * armour reaches zero are removed from the shared ship and target lists and destroyed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SqlAdapter;
using UnityEngine;

internal class ShipLogic : BasicSpaceObject
{
    #region Инициализация атрибутов

    /// <summary>
    ///     Спрайт корабля
    /// </summary>
    [SerializeField]
    internal GameObject ShipSprite;

    /// <summary>
    ///     Спрайт рамки
    /// </summary>
    [SerializeField]
    internal GameObject FrameSprite;

    /// <summary>
    ///     Спрайт корабля (рисовка)
    /// </summary>
    [SerializeField]
    internal GameObject ShipRenderer;

    /// <summary>
    ///     Текст корабля
    /// </summary>
    [SerializeField] internal GameObject ShipText;

    /// <summary>
    ///     Эффект щита корабля (рисовка)
    /// </summary>
    [SerializeField]
    internal GameObject ShieldRenderer;

    /// <summary>
    /// Модули
    /// </summary>
    [SerializeField]
    internal List<GameObject> ExternalEquipments;

    /// <summary>
    /// Лучи модуля
    /// </summary>
    [SerializeField]
    internal List<LineRenderer> ModulesLineRendererList;

    /// <summary>
    ///     <para>Спрайт реактора (внекорабля)</para>
    /// </summary>
    [SerializeField]
    internal List<ParticleSystem> DriveJetList;

    [SerializeField]
    private SpriteRenderer _standingFlagFrame;

    /// <summary>
    ///     <para>Спрайт дюз</para>
    /// </summary>
    [SerializeField]
    internal List<Thruster> ShipThrusters;

    /// <summary>
    ///     Экземпляр класса, объекта (корабля)
    /// </summary>
    internal ShipBasic ThisShip;

    #endregion

    private Vector2 NextNewPosition;
    /// <summary>
    /// Time after which every beam line renderer is cleared again. Update moves it forward by
    /// pauseTime (0.01 s), so beams drawn by ModuleWorkUpdate are wiped at most once per 0.01 s and
    /// must be redrawn to stay visible.
    /// </summary>
    private float nextTime;
    private float pauseTime = 0.01f;
    private int Iteration;
    private float moduleCooldownTime = 3;
    private float moduleWorkTime = 1;
    private float nextTimeAfterWorkTime;
    private bool isWork = true;
    private Vector2 BasePosition;

    internal bool SelectedObjectWithHp;
    internal bool SelectedObjectWithShield;

    #region Функционал Unity для класса

    /// <summary>
    /// Each missing reference is logged separately, so all problems show at once, and each one
    /// disables the component. BaseOnEnable still runs afterwards in every case.
    /// </summary>
    private void OnEnable()
    {
        if (!ShipSprite)
        {
            Debug.Log("ShipLogic.ShipSprite is not set");
            enabled = false;
        }
        if (!FrameSprite)
        {
            Debug.Log("ShipLogic.FrameSprite is not set");
            enabled = false;
        }
        if (!ShipRenderer)
        {
            Debug.Log("ShipLogic.ShipRenderer is not set");
            enabled = false;
        }
        if (!ShipText)
        {
            Debug.Log("ShipLogic.ShipText is not set");
            enabled = false;
        }
        if (!ShieldRenderer)
        {
            Debug.Log("ShipLogic.ShieldRenderer is not set");
            enabled = false;
        }
        // An empty list counts as missing, so the prefab needs at least one equipment object, one
        // drive jet and one thruster.
        if (ExternalEquipments == null || ExternalEquipments.Count == 0)
        {
            Debug.Log("ShipLogic.ExternalEquipments is not set");
            enabled = false;
        }
        if (DriveJetList == null || DriveJetList.Count == 0)
        {
            Debug.Log("ShipLogic.DriveJetList is not set");
            enabled = false;
        }
        if (ShipThrusters == null || ShipThrusters.Count == 0)
        {
            Debug.Log("ShipLogic.ShipThrusters is not set");
            enabled = false;
        }
        BaseOnEnable();
    }

    private void Start()
    {
        // Objects tagged Player skip this setup and keep their scene placement and beam list.
        if (tag != "Player")
        {
            // Docked ships keep their position. Other ships are placed at the stored coordinates
            // at depth z = 3, the same depth Update uses.
            if (!ThisShip.InStation)
                transform.position = new Vector3(ThisShip.CurrentX, ThisShip.CurrentY, 3);
            // Line renderers are gathered only when ShipSprite carries a ShipLogic. The list is
            // rebuilt from the children of that component's equipment objects, in equipment order,
            // and each renderer gets its own new additive glow material.
            if (ShipSprite.GetComponent<ShipLogic>() != null)
            {
                ModulesLineRendererList = new List<LineRenderer>();
                foreach (var se in ShipSprite.GetComponent<ShipLogic>().ExternalEquipments)
                {
                    var equipmentLineRenderers = se.GetComponentsInChildren<LineRenderer>().ToList();
                    if (equipmentLineRenderers != null)
                    {
                        ModulesLineRendererList.AddRange(equipmentLineRenderers);
                        foreach (var mlr in equipmentLineRenderers)
                        {
                            mlr.material = new Material(Shader.Find("Scifi/Additive Glow"));
                        }
                    }
                }
            }
            // The frame is square and sized from the larger side of the ship's collider plus 0.6.
            // For example, a 2 × 1.2 collider gives a 2.6 × 2.6 frame. The frame stays hidden
            // until Update selects or targets the ship.
            var maxScale = ShipSprite.GetComponent<BoxCollider2D>().size.x > ShipSprite.GetComponent<BoxCollider2D>().size.y
                           ? ShipSprite.GetComponent<BoxCollider2D>().size.x
                           : ShipSprite.GetComponent<BoxCollider2D>().size.y;
            FrameSprite.transform.localScale = new Vector2(maxScale + 0.6f, maxScale + 0.6f);
            FrameSprite.SetActive(false);
            ShipRenderer.transform.rotation = Quaternion.AngleAxis(ThisShip.CurrentAngle, Vector3.forward);
        }
    }

    private void Update()
    {
        if (ThisShip == null)
            return;
        // A docked ship always counts as stopped. Otherwise the movement object reports whether
        // the finish point has been reached.
        var isStopped = ThisShip.InStation ? true : ThisShip.Move.IsFinishPoint();

        //Щит
        ShieldRenderer.SetActive(ThisShip.ShipCurrentValues.CurrentShield > 0);
        // Shield opacity is the ratio of current to maximum shield, and the float cast makes the
        // division fractional. For example, 50 of 200 gives alpha 0.25.
        if (ShieldRenderer.activeSelf)
        {
            ShieldRenderer.GetComponentInChildren<SpriteRenderer>().color = new Color(1f, 1f, 1f, (float)ThisShip.ShipCurrentValues.CurrentShield / ThisShip.ShieldMax);
        }

        //Flight
        if (ThisShip.Move != null)
        {
            foreach (var fl in DriveJetList)
            {
                // Jets are hidden during warp and emit particles only while the ship is moving.
                fl.gameObject.SetActive(!ThisShip.Move.IsWarping);
                fl.enableEmission = isStopped ? false : true;
            }
        }
        //Включить/выключить дюзы
        foreach (var th in ShipThrusters)
        {
            th.gameObject.SetActive(isStopped ? false : true);
        }


        if (tag != "Player")
        {
            // Ship updates run in space, on a station, or in a mini-scene game state that has a
            // background scene type set. In C#, && binds tighter than ||, so the scene-type test
            // applies only to the mini-scene case.
            if (MainController.GameState == GameStateEnum.GameOnSpace ||
                MainController.GameState == GameStateEnum.GameOnStation ||
                BackgroundMiniScenes.GameStatesWithMiniScenes.Contains(MainController.GameState) &&
                BackgroundMiniScenes.SceneType != BackgroundMiniScenes.BackgroundSceneType.None)
            {
                if (!ThisShip.InStation)
                {
                    //Update standing
                    if (ThisShip.StandingNeedUpdate)
                    {
                        ThisShip.StandingNeedUpdate = false;
                    }

                    if (!isStopped)
                    {
                        // While moving, the movement's destination is copied into the ship data.
                        ThisShip.DestinationPoint = ThisShip.Move.CurrentParameter.DestPosition.Get_UnityEngine_Vector2();
                    }
                    //..лазеры
                    if (Time.time > nextTime)
                    {
                        foreach (var mlr in ModulesLineRendererList)
                        {
                            mlr.SetVertexCount(0);
                        }
                        nextTime = Time.time + pauseTime;
                    }
                    // Movement advances first so that the rotation and position below use this
                    // frame's values. The position is then written back into ThisShip, both as a
                    // vector and as CurrentX/CurrentY.
                    ShipMoveUpdate(ThisShip);
                    ShipRenderer.transform.rotation = Quaternion.AngleAxis(ThisShip.CurrentAngle, Vector3.forward);
                    transform.position = new Vector3((float)ThisShip.Move.CurrentParameter.CurrentPosition.x, (float)ThisShip.Move.CurrentParameter.CurrentPosition.y, 3);
                    ThisShip.CurrentPosition =
                        new Vector2(transform.position.x, transform.position.y);
                    // The camera is refreshed only after this ship's new position is set, and only
                    // when this ship is the camera target.
                    if (gameObject == CameraTarget.CurrentCameraTarget)
                    {
                        CameraTarget.CameraPositionUpdate();
                    }
                    ThisShip.CurrentX = ThisShip.CurrentPosition.x;
                    ThisShip.CurrentY = ThisShip.CurrentPosition.y;

                    //Вращение рамки таргета
                    FrameSprite.transform.Rotate(0, 0, MainController.TargetFrameRotationVelocity * Time.deltaTime);
                    //Для выбранного ship
                    if (ShipSprite.tag == "Ship" && MainPlayerController.CurrentSelectedSpaceObject && (MainPlayerController.CurrentSelectedSpaceObject == this))
                    {
                        FrameSprite.GetComponent<SpriteRenderer>().color = ColorHelper.SelectObjectColor;
                        FrameSprite.SetActive(true);
                        ShipText.SetActive(true);
                    }
                    else if (MainDataModel.PlayerShip != null && !BackgroundMiniScenes.GameStatesWithMiniScenes.Contains(MainController.GameState) && ShipSprite.tag == "Ship" && 
                        MainDataModel.PlayerTargets.Any(item => item.CharacterName == ThisShip.CharacterName && item.ShipName == ThisShip.ShipName))
                    {
                        //если есть таргет, то подкрашиваем и выводим
                        FrameSprite.GetComponent<SpriteRenderer>().color = ColorHelper.TargetColor;
                        FrameSprite.SetActive(true);
                        ShipText.SetActive(true);
                    }
                    else
                    {
                        FrameSprite.SetActive(false);
                        ShipText.SetActive(false);
                    }
                    //Текст у корабля
                    if (ShipText.activeSelf)
                    {
                        // Bots show their ship name and players show the character name between
                        // asterisks. A second line with the corporation name is added when
                        // Corporation is not null.
                        ShipText.GetComponent<TextMesh>().text = (ThisShip.IsBot ? ThisShip.ShipName : "*" + ThisShip.CharacterName + "*") + (ThisShip.Corporation != null ? "\n" + ThisShip.CorporationName : string.Empty);
                    }
                }
                if (MainController.GameState == GameStateEnum.GameOnSpace ||
                    MainController.GameState == GameStateEnum.GameOnStation ||
                    BackgroundMiniScenes.GameStatesWithMiniScenes.Contains(MainController.GameState) &&
                    BackgroundMiniScenes.SceneType != BackgroundMiniScenes.BackgroundSceneType.None)
                {
                    ModuleWorkUpdate();
                }
                // Armour at or below zero removes the ship from the ship list and from the
                // player's targets (matched by character and ship name), then destroys this
                // object.
                if (ThisShip.ShipCurrentValues.CurrentArmor <= 0)
                {
                    MainDataModel.Ships.Remove(ThisShip);
                    MainDataModel.PlayerTargets.Remove(MainDataModel.PlayerTargets.Find(item => item.CharacterName == ThisShip.CharacterName && item.ShipName == ThisShip.ShipName));
                    Destroy(gameObject);
                }
            }
        }
        // This call runs for every ship, including the Player-tagged one, under the same
        // game-state condition.
        if (MainController.GameState == GameStateEnum.GameOnSpace ||
            MainController.GameState == GameStateEnum.GameOnStation ||
            BackgroundMiniScenes.GameStatesWithMiniScenes.Contains(MainController.GameState) &&
            BackgroundMiniScenes.SceneType != BackgroundMiniScenes.BackgroundSceneType.None)
        {
            ModuleWorkUpdate();
        }
    }

    /// <summary>
    /// Consumes ThisShip.UpdateCurrentValues, then aims external modules and draws their beams,
    /// then handles internal active modules. targetShip and targetAsteroid are shared by both loops
    /// and reset for each module.
    /// </summary>
    internal void ModuleWorkUpdate()
    {
        #region Обновление CurrentValue

        // Pending value changes are shown as floating numbers once, and are then cleared by
        // setting UpdateCurrentValues to null. Positive armour changes use the heal colour and
        // negative ones the damage colour.
        if (ThisShip.UpdateCurrentValues != null)
        {
            var pos = transform.position;

            if (ThisShip.UpdateCurrentValues.CurrentArmor != 0)
            {
                // Each nonzero value shifts the text position from the previous one, so the
                // offsets add up. With all four values present, x moves by -0.5, then -0.75, -0.5
                // and 0. Energy alone lands at +0.25.
                pos = GetPositionForTextHits(pos, -2);
                Hits.AddNewHit(pos, ThisShip.UpdateCurrentValues.CurrentArmor, ThisShip.UpdateCurrentValues.CurrentArmor > 0
                    ? ColorHelper.HitColorHeal
                    : ColorHelper.HitColorDamage, 15, 2f);
            }
            if (ThisShip.UpdateCurrentValues.CurrentShield != 0)
            {
                pos = GetPositionForTextHits(pos, -1);
                Hits.AddNewHit(pos, ThisShip.UpdateCurrentValues.CurrentShield, ColorHelper.HitColorShield, 15, 2f);
            }
            if (ThisShip.UpdateCurrentValues.CurrentEnergy != 0)
            {
                pos = GetPositionForTextHits(pos, 1);
                Hits.AddNewHit(pos, ThisShip.UpdateCurrentValues.CurrentEnergy, ColorHelper.HitColorEnergy, 15, 2f);
            }
            if (ThisShip.UpdateCurrentValues.CurrentFuel != 0)
            {
                pos = GetPositionForTextHits(pos, 2);
                Hits.AddNewHit(pos, ThisShip.UpdateCurrentValues.CurrentFuel, ColorHelper.HitColorFuel, 15, 2f);
            }

            ThisShip.UpdateCurrentValues = null;
            // Only the player's own ship asks the UI bars to refresh.
            if (ThisShip == MainDataModel.PlayerShip)
            {
                InSpaceUIViewLogic.NeedBarsUpdate = true;
            }
        }
        #endregion

        ShipLogic targetShip = null;
        AsteroidLogic targetAsteroid = null;

        // External modules are filled slots whose item group is external equipment. Equipment
        // object i is shown only when i is below the module count, so 2 modules and 4 objects show
        // objects 0 and 1.
        var modules = ThisShip.UserShipEquipment.Where(item => item.Item != null && SqlAdapter.StaticValues.IsExternalEquipment(item.Item.Group)).ToList();
        for (var i = 0; i < ExternalEquipments.Count; i++)
        {
            ExternalEquipments[i].gameObject.SetActive(i < modules.Count);
        }
        if (modules.Count > 0)
        {
            for (var i = 0; i < modules.Count; i++)
            {
                // A module is skipped when it is inactive, when no beam renderer or equipment
                // object exists at its index, or when its cooldown progress from LastUpdate
                // exceeds MainController.ModuleWorkDelta.
                if (!modules[i].IsActiveNow) continue;
                if (ModulesLineRendererList.Count <= i) continue;
                if (ExternalEquipments.Count <= i) continue;
                if (ShipBasic.GetCooldownProgress(modules[i].LastUpdate, modules[i].LastUpdate + EquipmentSlot.GetCooldownTime(string.Empty), false) > MainController.ModuleWorkDelta) continue;
                var targetPosition = SetTargetObjectForModule(ref targetShip, ref targetAsteroid,  modules, i);
                // Modules with targeting type 0 run without a resolved target and aim at the zero
                // vector returned for them. Any other type needs a ship or asteroid to be found.
                if (SqlAdapter.StaticValues.GetTargetingTypeByEquipmentName(modules[i].Item.Group) == 0 || targetShip != null || targetAsteroid != null)
                {
                    var toTarget = new Vector2(targetPosition.x, targetPosition.y) - new Vector2(ModulesLineRendererList[i].transform.position.x, ModulesLineRendererList[i].transform.position.y); 
                    // Atan2(-x, y) measures the angle from the +y axis, so a sprite pointing up
                    // turns to face the target. For example, a target straight to the right, (1,
                    // 0), gives -90 degrees.
                    var angle = Mathf.Atan2(-toTarget.x, toTarget.y) * Mathf.Rad2Deg;
                    ExternalEquipments[i].transform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);


                    var typeModule = ClientEquipmentHelper.GetTypeOfModuleActive(modules[i].Item.Group);
                    // Only laser-type modules draw a beam. It has two vertices, from the
                    // renderer's own position to the target, and is coloured by module group.
                    // Update clears it again on the next clearing tick.
                    if (typeModule == ClientEquipmentHelper.ModuleEffectDrawType.IsLaserTypeOfModuleActive)
                    {
                        var baseColor = ColorHelper.GetColorForLaserTypeEquipmentLine(modules[i].Item.Group);
                        ModulesLineRendererList[i].SetColors(baseColor, baseColor);
                        ModulesLineRendererList[i].SetVertexCount(2);
                        ModulesLineRendererList[i].SetPosition(0,
                            new Vector3(ModulesLineRendererList[i].transform.position.x,
                                ModulesLineRendererList[i].transform.position.y,
                                ModulesLineRendererList[i].transform.position.z));
                        LaserDraw(i, targetPosition.x, targetPosition.y);
                    }
                }
            }
        }
        //Пассивные + активные внутрикорабельные модули
        var equipment = ThisShip.UserShipEquipment.Where(item => item.Item != null && SqlAdapter.StaticValues.IsModuleForActive(item.Item.Group) && !SqlAdapter.StaticValues.IsExternalEquipment(item.Item.Group)).ToList();
        if (equipment.Count > 0)
        {
            for (var i = 0; i < equipment.Count; i++)
            {
                if (!equipment[i].IsActiveNow) continue;
                if (ShipBasic.GetCooldownProgress(equipment[i].LastUpdate, equipment[i].LastUpdate + EquipmentSlot.GetCooldownTime(string.Empty), false) > MainController.ModuleWorkDelta) continue;
                var targetPosition = SetTargetObjectForModule(ref targetShip, ref targetAsteroid, equipment, i);
                if (SqlAdapter.StaticValues.GetTargetingTypeByEquipmentName(equipment[i].Item.Group) == 0 || targetShip != null || targetAsteroid != null)
                {
                    var typeModule = ClientEquipmentHelper.GetTypeOfModuleActive(equipment[i].Item.Group);
                    // Scanner-type modules start the scan effect on the resolved ship, or on the
                    // asteroid if no ship was found.
                    if (typeModule == ClientEquipmentHelper.ModuleEffectDrawType.IsScanerTypeOfModuleActive)
                    {
                        if (targetShip != null)
                            targetShip.StartScanEffect();
                        else if (targetAsteroid != null)
                            targetAsteroid.StartScanEffect();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Shifts x by a quarter unit per column, so column -2 moves 0.5 left. y and z are kept.
    /// </summary>
    private Vector3 GetPositionForTextHits(Vector3 position, int columnNumber)
    {
        return new Vector3(position.x + columnNumber * 2.5f / 10f,
            position.y,
            position.z);
    }

    /// <summary>
    /// Resolves slot i's target into at most one of targetShip or targetAsteroid and returns its
    /// position. It returns the zero vector when nothing is found or the targeting type is 0. A
    /// target matching the current character and player ship names resolves to the player's own
    /// ShipLogic. Other ships are looked up by character and ship name, and asteroids by object id.
    /// Any other target type logs an error.
    /// </summary>
    private static  Vector3 SetTargetObjectForModule(ref ShipLogic targetShip, ref  AsteroidLogic targetAsteroid, List<ShipEquipment> slotsOfEquipment, int i)
    {
        // Both outputs are cleared first so that an earlier module's target never carries over to
        // this one.
        targetShip = null;
        targetAsteroid = null;
        if (SqlAdapter.StaticValues.GetTargetingTypeByEquipmentName(slotsOfEquipment[i].Item.Group) != 0 && slotsOfEquipment[i].Target != null)
        {
            switch (slotsOfEquipment[i].Target.TargetType)
            {
                case SpaceObjectType.PlayerShip:
                case SpaceObjectType.MobShip:
                    if (MainDataModel.CurrentCharacter != null && MainDataModel.PlayerShip != null &&
                        slotsOfEquipment[i].Target.CharacterName == MainDataModel.CurrentCharacter.Name &&
                        MainDataModel.PlayerShip.ShipName == slotsOfEquipment[i].Target.ShipName)
                    {
                        targetShip = MainPlayerController.PlayerShipLogic;
                    }
                    else
                    {
                        targetShip = MainObjectScript.ShipObjectList.FirstOrDefault(sh => (sh.ThisShip.CharacterName == slotsOfEquipment[i].Target.CharacterName && sh.ThisShip.ShipName == slotsOfEquipment[i].Target.ShipName));
                    }
                    break;
                case SpaceObjectType.Asteroid:
                    targetAsteroid = MainObjectScript.AsteroidObjectList.FirstOrDefault(item => item.ThisObject.Id == slotsOfEquipment[i].Target.ObjectId);
                    break;
                default:
                    Debug.LogError("не реализовано");
                    break;
            }
            
        }
        if (targetShip != null)
        {
            return targetShip.transform.position;
        }
        if (targetAsteroid != null)
        {
            return targetAsteroid.transform.position; 
        }
        return new Vector3();
    }

    /// <summary>
    /// Рисовка эффекта для лазерного орудия
    /// </summary>
    /// <param name="i">Номер орудия</param>
    /// <param name="targetX">Точка X на цель</param>
    /// <param name="targetY">Точка Y на цель</param>
    private void LaserDraw(int i, float targetX, float targetY)
    {
        // The endpoint keeps the renderer's own z, so the beam lies in a single depth plane.
        ModulesLineRendererList[i].SetPosition(1, new Vector3(targetX,
                targetY,
                ModulesLineRendererList[i].transform.position.z));
    }
    /// <summary>
    /// Advances movement one step and copies its angle into CurrentAngle as a float. Update then
    /// uses that angle to rotate the renderer.
    /// </summary>
    internal void ShipMoveUpdate(ShipBasic ship)
    {
        ship.Move.UpDate();
        ship.CurrentAngle = (float)ship.Move.CurrentParameter.CurrentAngle;
    }

    public void ResetPoints()
    {
        ThisShip.DestinationPoint = ThisShip.CurrentPosition;
    }

    /// <summary>
    /// The current player's own ship offers no actions. Any other ship can be unselected or
    /// targeted.
    /// </summary>
    internal override List<FunctionTypeEnum> GetAvailableFunctions()
    {
        return ThisShip.IsCurrentPlayer ? new List<FunctionTypeEnum>() : new List<FunctionTypeEnum> { FunctionTypeEnum.Unselect, FunctionTypeEnum.Target };
    }

    /// <summary>
    /// Equal corporation names, including two nulls, give standing 2 whatever was passed in.
    /// Otherwise the passed standing is returned unchanged, so ("A", "B", -1) gives -1.
    /// </summary>
    internal static int GetStandingByCorporation(string corporationName1, string corporationName2, int standing)
    {
        if (corporationName1 == corporationName2)
            return 2;

        return standing;
    }
    #endregion
}
