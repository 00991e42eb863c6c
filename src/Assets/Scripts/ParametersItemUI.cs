/*
 * Draws one row of an info parameter list. Init labels a parameter by its type and picks a
 * matching icon. InitSkill labels a skill requirement and shows a check or cross depending on
 * whether it is learned.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

internal class ParametersItemUI : MonoBehaviour
{
    [SerializeField]
    private Text _parameterText;
    [SerializeField]
    private Image _parameterImage;

    /// <summary>
    /// These types show text only; their icon is hidden.
    /// </summary>
    private List<InfoParameterType> _parametersWithoutIcon = new List<InfoParameterType>()
    {
        InfoParameterType.Empty,
        InfoParameterType.IsExternalEquipment,
        InfoParameterType.IsInternalEquipment
    };

    internal void Init(InfoParameterType parameterType, string text)
    {
        // Empty rows show the given text unchanged, without a type label.
        if (parameterType == InfoParameterType.Empty)
        {
            _parameterText.text = text;
        }
        else
        {
            // Other types get the type's label, followed by ": " and the value when there is one.
            // For example, CPU with "25" shows the CPU label then ": 25", while a blank value
            // shows the label alone.
            if (string.IsNullOrEmpty(text))
                text = TextHelper.GetParameterTextForInfoPanel(parameterType);
            else
                text = TextHelper.GetParameterTextForInfoPanel(parameterType) + ": " + text;

            _parameterText.text = text;
        }

        // The icon is shown only for types outside the list above, and a sprite is chosen only in
        // that case.
        _parameterImage.gameObject.SetActive(!_parametersWithoutIcon.Contains(parameterType));
        if (_parameterImage.gameObject.activeSelf)
        {
            SetImageItemNameForParameter(parameterType);
        }
    }

    internal void InitSkill(string text, bool skillIsLearned)
    {
        // Skill rows always carry the skill label and an icon: "CheckOk" when learned and
        // "CheckWrong" otherwise.
        _parameterText.text = TextHelper.GetParameterTextForInfoPanel(InfoParameterType.Skill) + ": " + text;
        _parameterImage.gameObject.SetActive(true);
        SpriteHelper.LoadPicture(SpriteTypeEnum.OtherIcon, skillIsLearned ? "CheckOk" : "CheckWrong", _parameterImage);
    }

    private void SetImageItemNameForParameter(InfoParameterType parameterType)
    {
        // Several types share a sprite: both power grid types and the run-energy cost use
        // "Capacitor", and cooldown and working time both use "ShieldGenerator". Any type not
        // listed gets "EquipmentIconNotFound".
        switch (parameterType)
        {
            case InfoParameterType.Skill:
                SpriteHelper.LoadPicture(SpriteTypeEnum.Equipment, "SkillBook", _parameterImage);
                break;
            case InfoParameterType.CPU:
            case InfoParameterType.NeededCPU:
                SpriteHelper.LoadPicture(SpriteTypeEnum.Equipment, "CPU", _parameterImage);
                break;
            case InfoParameterType.PowerGrid:
            case InfoParameterType.NeededPowerGrid:
                SpriteHelper.LoadPicture(SpriteTypeEnum.Equipment, "Capacitor", _parameterImage);
                break;
            case InfoParameterType.NeededEnergyForRun:
                SpriteHelper.LoadPicture(SpriteTypeEnum.Equipment, "Capacitor", _parameterImage);
                break;
            case InfoParameterType.Cooldown:
                SpriteHelper.LoadPicture(SpriteTypeEnum.Equipment, "ShieldGenerator", _parameterImage);
                break;
            case InfoParameterType.WorkingTime:
                SpriteHelper.LoadPicture(SpriteTypeEnum.Equipment, "ShieldGenerator", _parameterImage);
                break;
            case InfoParameterType.Signature:
                SpriteHelper.LoadPicture(SpriteTypeEnum.Equipment, "TargetScanner", _parameterImage);
                break;
            case InfoParameterType.Volume:
                SpriteHelper.LoadPicture(SpriteTypeEnum.Equipment, "CargoSlot", _parameterImage);
                break;
            case InfoParameterType.SlotLevel:
                SpriteHelper.LoadPicture(SpriteTypeEnum.Equipment, "CargoRigSlot", _parameterImage);
                break;
            default:
                SpriteHelper.LoadPicture(SpriteTypeEnum.Equipment, "EquipmentIconNotFound", _parameterImage);
                break;
        }
    }
}
