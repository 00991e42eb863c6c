/*
 * Loads textures from Resources folders chosen by a SpriteTypeEnum and a name, wraps them in
 * sprites, and assigns them to UI Images. The int and enum LoadPicture overloads turn their code
 * into a string and end in the string overload. That overload swaps in the Equipment
 * "EquipmentIconNotFound" image when loading throws. GetTextureForSprite maps each type to a
 * folder and GetSprite wraps the whole texture. ItemSpriteName and SetItemIconForItem choose an
 * image name and folder from an item group.
 */
using UnityEngine;
using SqlAdapter;
using System.Linq;
using UnityEngine.UI;



public static class SpriteHelper
{

    public static void LoadPicture(SpriteTypeEnum imageType, int imageCode, Image imageBox)
    {
        LoadPicture(imageType, imageCode.ToString(), imageBox);
    }
    
    /// <summary>
    /// Returns the sprite instead of assigning it. The passed sprite only reaches GetSprite, which
    /// overwrites it, and the same not-found image is used on failure.
    /// </summary>
    public static Sprite LoadSprite(SpriteTypeEnum imageType, int imageCode, Sprite sprite)
    {
        try
        {
            return GetSprite(imageType, imageCode.ToString(), sprite);
        }
        catch
        {
            // If the not-found image also fails to load, this second call's exception is not
            // caught and reaches the caller.
            return GetSprite(SpriteTypeEnum.Equipment, "EquipmentIconNotFound", sprite);
        }
    }


    #region Загрузка для itemGroup

    public static void LoadPicture(SpriteTypeEnum imageType,ItemGroupEnum imageName, Image imageBox)
    {
        LoadPicture(imageType, imageName.ToString(), imageBox);
    }

    /// <summary>
    /// Для выбора иконки для групп, таких как материал, скиллбук, схема и тд, осталльные должны идти по имени. ship станция и тд
    /// </summary>
    public static void LoadPicture(SpriteTypeEnum imageType,string imageName, Image imageBox)
    {
        try
        {
            // Resources.Load returns null for a missing asset, so GetSprite throws when it reads
            // the texture size, and the catch replaces the image with the not-found icon.
            imageBox.sprite = GetSprite(imageType, imageName, imageBox.sprite);
        }
        catch
        {
            imageBox.sprite = GetSprite(SpriteTypeEnum.Equipment, "EquipmentIconNotFound", imageBox.sprite);
        }

    }

    #endregion

    /// <summary>
    /// The rect spans the whole texture, so a 128x64 texture gives Rect(0, 0, 128, 64). The pivot
    /// is (0, 0), the bottom-left corner. The incoming sprite is never read.
    /// </summary>
    public static Sprite GetSprite(SpriteTypeEnum imageType, string imageName, Sprite sprite)
    {
        Texture2D texture = GetTextureForSprite(imageType, imageName);
        sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2());
        return sprite;
    }

    /// <summary>
    /// Each type maps to one folder under a Resources folder, so Portrait with "12" loads
    /// "Sprites/Portraits/12". A type not listed gets a new 0x0 texture instead of null.
    /// </summary>
    public static Texture2D GetTextureForSprite(SpriteTypeEnum imageType, string imageName)
    {
        switch (imageType)
        {
            case SpriteTypeEnum.Portrait:
                return Resources.Load<Texture2D>("Sprites/Portraits/" + imageName);
            case SpriteTypeEnum.Ship:
                return Resources.Load<Texture2D>("Sprites/Ships/" + imageName);

            case SpriteTypeEnum.ExternalEquipment:
                return Resources.Load<Texture2D>("Sprites/ExternalEquipment/" + imageName);

            case SpriteTypeEnum.Station:
                return Resources.Load<Texture2D>("Sprites/Stations/" + imageName);

            case SpriteTypeEnum.Equipment:
                return Resources.Load<Texture2D>("Sprites/Equipment/" + imageName);

            case SpriteTypeEnum.Fraction:
                return Resources.Load<Texture2D>("Sprites/Fractions/" + imageName);

            case SpriteTypeEnum.Characteristic:
                return Resources.Load<Texture2D>("Sprites/Characteristics/" + imageName);

            case SpriteTypeEnum.Specialty:
                return Resources.Load<Texture2D>("Sprites/Specialty/" + imageName);

            case SpriteTypeEnum.Planets:
                return Resources.Load<Texture2D>("Sprites/Planets/" + imageName);

            case SpriteTypeEnum.Effects:
                return Resources.Load<Texture2D>("Sprites/Effects/" + imageName);

            case SpriteTypeEnum.FastIcon:
                return Resources.Load<Texture2D>("Sprites/FastIcons/" + imageName);

            case SpriteTypeEnum.Asteroid:
                return Resources.Load<Texture2D>("Sprites/Asteroids/" + imageName);

            case SpriteTypeEnum.BaseSource:
                return Resources.Load<Texture2D>("Sprites/BaseSource/" + imageName);

            case SpriteTypeEnum.Materials:
                return Resources.Load<Texture2D>("Sprites/Materials/" + imageName);

            case SpriteTypeEnum.OtherIcon:
                return Resources.Load<Texture2D>("Sprites/OtherIcons/" + imageName);

            case SpriteTypeEnum.UI:
                return Resources.Load<Texture2D>("Sprites/UI/" + imageName);

            case SpriteTypeEnum.Help:
                return Resources.Load<Texture2D>("Sprites/Help/" + imageName);

            case SpriteTypeEnum.News:
                return Resources.Load<Texture2D>("Sprites/News/" + imageName);

            case SpriteTypeEnum.OtherGoods:
                return Resources.Load<Texture2D>("Sprites/OtherGoods/" + imageName);
            default:
                return new Texture2D(0, 0);
        }
    }


    /// <summary>
    /// Matches the group string against enum names. Skills give "SkillBook", Schemes give "Scheme",
    /// Ships give the item's own name, and any other group gives its own name, so "Fuel" stays
    /// "Fuel".
    /// </summary>
    internal static string ItemSpriteName(string itemName, string itemGroup)
    {
        if (itemGroup == ItemGroupEnum.Skills.ToString())
        {
            return "SkillBook";
        }
        else if (itemGroup == ItemGroupEnum.Schemes.ToString())
        {
            return "Scheme";
        }
        else if (itemGroup == ItemGroupEnum.Ships.ToString())
        {
            return itemName;
        }
        else
        {
            return itemGroup;
        }
    }


    internal static void SetItemIconForItem(ItemGroupEnum group, string itemName, Image image)
    {
        // Chooses both folder and name from the group, unlike ItemSpriteName, which only returns a
        // name.
        switch (group)
        {
            case ItemGroupEnum.Ships:
                // Ships use "Ship" plus the static entry's ViewType. If the ship or its value is
                // not found, the error is logged and the image is left unchanged.
                Item itemShip = SqlAdapter.StaticValues.ShipStatic.FirstOrDefault(item => item.Name == itemName);
                if (itemShip == null || itemShip.ItemShipValue == null)
                {
                    Debug.LogError("ship not found");
                }
                else
                {
                    SpriteHelper.LoadPicture(SpriteTypeEnum.Ship, "Ship" + itemShip.ItemShipValue.ViewType, image);
                }
                break;

            case ItemGroupEnum.Skills:
                SpriteHelper.LoadPicture(SpriteTypeEnum.Equipment, "SkillBook", image);
                break;
            case ItemGroupEnum.Schemes:
                SpriteHelper.LoadPicture(SpriteTypeEnum.Equipment, "Scheme", image);
                break;

            case ItemGroupEnum.BaseResource:
                // Base resources and materials are named by their position in the static list, so
                // the third entry gives "BaseSource2". A name with no match gives index -1 and so
                // "BaseSource-1".
                int index = SqlAdapter.StaticValues.BaseSourceStatic.FindIndex(item => item.Name == itemName);
                SpriteHelper.LoadPicture(SpriteTypeEnum.BaseSource, "BaseSource" + index, image);
                break;

            case ItemGroupEnum.Material:
                int materialIndex = SqlAdapter.StaticValues.MaterialStatic.FindIndex(item => item.Name == itemName);
                SpriteHelper.LoadPicture(SpriteTypeEnum.Materials, "Material" + materialIndex, image);
                break;

            // These four groups share the OtherGoods folder, keyed by the enum name.
            case ItemGroupEnum.RepairComponents:
            case ItemGroupEnum.Fuel:
            case ItemGroupEnum.Food:
            case ItemGroupEnum.Medications:
                SpriteHelper.LoadPicture(SpriteTypeEnum.OtherGoods, group.ToString(), image);
                break;

            default:
                // Any other group loads from the Equipment folder under its enum name.
                SpriteHelper.LoadPicture(SpriteTypeEnum.Equipment, group.ToString(), image);
                break;
        }
    }
}
