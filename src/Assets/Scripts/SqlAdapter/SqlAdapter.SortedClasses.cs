/*
 * Defines the record shapes for agents, cargo, characters, corporations, production jobs, errors,
 * feedback, instances, items and skill learning, annotated with key, column, default and JSON
 * attributes. Item is the hub: ItemEquipment, ItemOre, ItemShip and ItemSkill each use the item's
 * name as their own key and hold a reference back to it. Other records refer to items, characters
 * or ships by name or id, with no navigation property. NotMapped marks runtime-only members, and
 * JsonIgnore keeps a member out of Newtonsoft serialisation. DefaultValue attributes are metadata
 * only, so a newly constructed object starts with the CLR default for each property.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Newtonsoft.Json;

namespace SqlAdapter
{
    //Таблица воспомагательных данных, используется для связи между Server-SpaceLoaderV8/Agent.cs и Character.cs 
    public class Agent
    {
        //Name агента используется как ID
        [Key()]
        [Column(TypeName = "varchar")]
        public string Name { get; set; }
        /// <summary>
        /// An object reference to the Corporation, whereas Character only stores a corporation
        /// name.
        /// </summary>
        public virtual Corporation Corporation { get; set; }
        [Column(TypeName = "varchar")]
        public string StationName { get; set; }
        [System.ComponentModel.DefaultValue("0")]
        public int AgentLevel { get; set; }
        [System.ComponentModel.DefaultValue("0")]
        public int AvatarId { get; set; }
        [System.ComponentModel.DefaultValue("0")]
        public int SystemIdTo { get; set; }
        [System.ComponentModel.DefaultValue("0")]
        public int InstanceIdTo { get; set; }

        /// <summary>
        /// Nullable, unlike the other ids here, so having no passenger is null rather than 0.
        /// </summary>
        public int? PassengerId { get; set; }
    }

    //Груз в трюме коробля
    public class Cargo : ICommonItem
    {
        /// <summary>
        /// Declared as an identity key, and nothing in this class sets it, so a Cargo created in
        /// code has Id 0.
        /// </summary>
        [Key()]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int Id { get; set; }

        /// <summary>
        /// Links the cargo to the ship holding it by id only, with no navigation property.
        /// </summary>
        public int ShipId { get; set; }
        /// <summary>
        /// Refers to Item.Name by value; no foreign key is declared here, so a name missing from
        /// the items is not rejected by this class.
        /// </summary>
        [Column(TypeName = "varchar")]
        public string ItemName { get; set; }
        [System.ComponentModel.DefaultValue("1")]
        public int Count { get; set; }
        /// <summary>
        /// Per-stack health; its declared default of 100 matches Item.MaxHP's declared default.
        /// </summary>
        [System.ComponentModel.DefaultValue("100")]
        public int CurrentHP { get; set; }
    }

    //Данные персонажа
    public class Character
    {
        /// <summary>
        /// Not part of the key, so several characters may share one login; Name alone identifies a
        /// character.
        /// </summary>
        [Column(TypeName = "varchar")]
        public string LoginName { get; set; }
        [Key()]
        [Column(TypeName = "varchar")]
        public string Name { get; set; }
        [System.ComponentModel.DefaultValue("false")]
        public bool InStation { get; set; }
        /// <summary>
        /// The declared default of 5000 is metadata only: new Character() has Wallet 0 until a
        /// value is assigned or deserialised.
        /// </summary>
        [System.ComponentModel.DefaultValue("5000")]
        public int Wallet { get; set; }
        [System.ComponentModel.DefaultValue("0")]
        public double X { get; set; }
        [System.ComponentModel.DefaultValue("0")]
        public double Y { get; set; }
        [System.ComponentModel.DefaultValue("0")]
        public int SystemID { get; set; }
        [System.ComponentModel.DefaultValue("0")]
        public int InstanceID { get; set; }
        [Column(TypeName = "varchar")]
        public string CorporationName { get; set; }
        public DateTime LastEnterDateTime { get; set; }
        public DateTime LastExitDateTime { get; set; }
        [System.ComponentModel.DefaultValue("0")]
        public int LastSysdemId { get; set; }
        [System.ComponentModel.DefaultValue("0")]
        public int LastInstanceID { get; set; }
        public DateTime CharacterCreateDateTime { get; set; }
        /// <summary>
        /// JsonIgnore keeps ActiveTime out of JSON, so a character passed through JSON arrives with
        /// it at 0.
        /// </summary>
        [System.ComponentModel.DefaultValue("0")]
        [JsonIgnore]
        public long ActiveTime { get; set; }
        [System.ComponentModel.DefaultValue("0")]
        public int AvatarId { get; set; }
        [System.ComponentModel.DefaultValue("0")]
        public int StartClass { get; set; }
        [System.ComponentModel.DefaultValue("0")]
        public int RaceType { get; set; }

        /// <summary>
        /// NotMapped without JsonIgnore: CurrentShip and Token are absent from the table but still
        /// travel in JSON.
        /// </summary>
        [NotMapped]
        public Ship CurrentShip { get; set; }
        [NotMapped]
        public string Token { get; set; }
    }


    public class Corporation
    {
        [Key()]
        [Column(TypeName = "varchar")]
        public string Name { get; set; }
        /// <summary>
        /// CEO is stored as a plain name string, not as a reference to a Character.
        /// </summary>
        [System.ComponentModel.DefaultValue("")]
        [Column(TypeName = "varchar")]
        public string CEO { get; set; }
    }

    //Текущие производства
    public class CurrentProduction
    {
        [Key()]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int Id { get; set; }
        /// <summary>
        /// Owner, location (SystemId, InstanceId) and LineNumber are plain columns; only Id is a
        /// key, so several rows may share these values.
        /// </summary>
        [Column(TypeName = "varchar")]
        public string CharacterName { get; set; }
        [Column(TypeName = "varchar")]
        public string ResultItem { get; set; }
        public int Count { get; set; }
        /// <summary>
        /// Both ends of the job are stored; its length is their difference, not a separate column.
        /// </summary>
        public DateTime StartDateTime { get; set; }
        public DateTime FinishDateTime { get; set; }
        public int SystemId { get; set; }
        public int InstanceId { get; set; }
        public int LineNumber { get; set; }
    }

    //Для лога ошибок на сервере
    public class Error
    {
        /// <summary>
        /// Int64 key without DatabaseGenerated, unlike Cargo.Id, so the value must come from
        /// whoever creates the row.
        /// </summary>
        [Key()]
        public Int64 ID { get; set; }
        public DateTime DateTime { get; set; }
        [Column(TypeName = "varchar")]
        public string SourceName { get; set; }
        public int Priority { get; set; }
        [Column(TypeName = "varchar")]
        public string Header { get; set; }
        [Column(TypeName = "varchar")]
        public string Body { get; set; }
    }

    public class Feedback
    {
        [Key()]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int FeedbackID { get; set; }
        [Column(TypeName = "varchar")]
        public string CharacterName { get; set; }
        [Column(TypeName = "varchar")]
        public string Text { get; set; }
        public DateTime NewsDate { get; set; }
        [System.ComponentModel.DefaultValue("false")]
        public bool IsRead { get; set; }
    }


    public class Instance
    {
        /// <summary>
        /// Composite key with SystemsID first and InstanceID second, so an instance id only needs
        /// to be unique within its system.
        /// </summary>
        [Key]
        [Column(Order = 1)]
        public int SystemsID { get; set; }
        [Key]
        [Column(Order = 2)]
        public int InstanceID { get; set; }
        [Column(TypeName = "varchar")]
        [System.ComponentModel.DefaultValue("")]
        public string InstanceName { get; set; }
        [System.ComponentModel.DefaultValue("False")]
        public Boolean IsDynamic { get; set; }
        [System.ComponentModel.DefaultValue("0")]
        public int OrbitNumber { get; set; }
        [System.ComponentModel.DefaultValue("0")]
        public int SubOrbitNumber { get; set; }
        [System.ComponentModel.DefaultValue("0")]
        public double StartX { get; set; }
        [System.ComponentModel.DefaultValue("0")]
        public double StartY { get; set; }
        [System.ComponentModel.DefaultValue("0")]
        public double StartOrbitAngle { get; set; }
        /// <summary>
        /// CurrentX and CurrentY are runtime-only, neither stored nor serialised, so a deserialised
        /// Instance has them at 0 until code sets them. The start values above are the persisted
        /// ones.
        /// </summary>
        [NotMapped()]
        [JsonIgnore]
        public double CurrentX { get; set; }
        [NotMapped()]
        [JsonIgnore]
        public double CurrentY { get; set; }



        /// <summary>
        /// Stored as text with the declared default "False", not as a bool like IsDynamic, so
        /// comparisons must work on the string.
        /// </summary>
        [Column(TypeName = "varchar")]
        [System.ComponentModel.DefaultValue("False")]
        public string IsPrivate { get; set; }

        public InstanceBackgroundType InstanceBackgroundType { get; set; }

        public int InstanceSubType { get; set; }

        public AsteroidBeltType AsteroidBeltType { get; set; }
    }

    public class InstanceMob
    {
        [Key]
        public int Id { get; set; }
        [System.ComponentModel.DefaultValue("0")]
        public double X { get; set; }
        [System.ComponentModel.DefaultValue("0")]
        public double Y { get; set; }
        [System.ComponentModel.DefaultValue("100")]
        public int Bounty { get; set; }
        /// <summary>
        /// A public field rather than a property, kept out of both the table and JSON, so it only
        /// carries in-memory state.
        /// </summary>
        [NotMapped]
        [JsonIgnore]
        public double WarpDelta;
        [Column(TypeName = "varchar")]
        public string ShipName { get; set; }
    }

    public class InstanceStruktur
    {
        [Key]
        public int Id { get; set; }
        /// <summary>
        /// Coordinates here are ints, while InstanceMob and Character use doubles.
        /// </summary>
        [System.ComponentModel.DefaultValue("0")]
        public int X { get; set; }
        [System.ComponentModel.DefaultValue("0")]
        public int Y { get; set; }
        [Column(TypeName = "varchar")]
        public string StrukturType { get; set; }
    }



    public class InstanceType_old
    {
        [Key()]
        [Column(TypeName = "varchar")]
        public string InstanceTypeName { get; set; }
        [Column(TypeName = "varchar")]
        public string AboutInstanceType { get; set; }

        /// <summary>
        /// Child row lists; neither InstanceStruktur nor InstanceMob has a property pointing back
        /// to this type.
        /// </summary>
        public virtual List<InstanceStruktur> InstanceStruktur { get; set; }
        public virtual List<InstanceMob> InstanceMob { get; set; }
    }

    //Вселенная игры, содержит данные о предметах
    public class Item
    {
        /// <summary>
        /// Name is the key that other records use to refer to items, for example Cargo.ItemName,
        /// CurrentProduction.ResultItem and the name-keyed detail classes.
        /// </summary>
        [Key()]
        [Column(TypeName = "varchar")]
        public string Name { get; set; }
        [System.ComponentModel.DefaultValue("")]
        public ItemGroupEnum Group { get; set; }
        [System.ComponentModel.DefaultValue("1")]
        public double Volume { get; set; }
        [System.ComponentModel.DefaultValue("100")]
        public int MaxHP { get; set; }
        [System.ComponentModel.DefaultValue("0")]
        public int Quality { get; set; }
        [Column(TypeName = "text")]
        [System.ComponentModel.DefaultValue("Empty")]
        public string Description { get; set; }

        /// <summary>
        /// Detail records keyed by this item's name. An item can have any of them, and each may be
        /// null.
        /// </summary>
        public virtual ItemEquipment ItemEquipment { get; set; }
        public virtual ItemShip ItemShipValue { get; set; }
        public virtual ItemSkill ItemSkill { get; set; }
        public virtual ProductionScheme ItemProductionScheme { get; set; }
        public virtual ItemOre ItemOre { get; set; }


        /// <summary>
        /// Static, so one flag is shared by all items. Newtonsoft does not serialise static
        /// members, and the attributes here only restate that.
        /// </summary>
        [NotMapped]
        [JsonIgnore]
        public static bool export = false;
    }

    //Дополнительные данные о предмете, оборудование
    public class ItemEquipment
    {
        /// <summary>
        /// Key and foreign key at once: the row shares its name with its Item, which allows at most
        /// one equipment record per item.
        /// </summary>
        [Key()]
        [Column(TypeName = "varchar")]
        [ForeignKey("Item")]
        public string ItemEquipmentName { get; set; }
        [System.ComponentModel.DefaultValue("0")]
        public int CPU { get; set; }
        [System.ComponentModel.DefaultValue("0")]
        public int PowerGrid { get; set; }
        [System.ComponentModel.DefaultValue("0")]
        public int Size { get; set; }
        [System.ComponentModel.DefaultValue("0")]
        public int Value { get; set; }
        [System.ComponentModel.DefaultValue("0")]
        public int Value2 { get; set; }
        [System.ComponentModel.DefaultValue("0")]
        public int EnergyNeed { get; set; }
        [System.ComponentModel.DefaultValue("")]
        [Column(TypeName = "varchar")]
        public string PrimarySkill { get; set; }
        [System.ComponentModel.DefaultValue("")]
        [Column(TypeName = "varchar")]
        public string SecondarySkill { get; set; }
        [System.ComponentModel.DefaultValue("")]
        [Column(TypeName = "varchar")]
        public string TertiarySkill { get; set; }
        [System.ComponentModel.DefaultValue("0")]
        public int PrimarySkillLevel { get; set; }
        [System.ComponentModel.DefaultValue("0")]
        public int SecondarySkillLevel { get; set; }
        [System.ComponentModel.DefaultValue("0")]
        public int TertiarySkillLevel { get; set; }
        [System.ComponentModel.DefaultValue("0")]
        public long Cooldown { get; set; }
        [System.ComponentModel.DefaultValue("0")]
        public int WorkingTime { get; set; }
        /// <summary>
        /// JsonIgnore breaks the Item to ItemEquipment to Item cycle so serialising an item does
        /// not recurse into itself; after deserialising, this reference is null.
        /// </summary>
        [JsonIgnore]
        public virtual Item Item { get; set; }
    }

    public class ItemOre
    {
        [Key()]
        [Column(TypeName = "varchar")]
        [ForeignKey("Item")]
        public string ItemOreName { get; set; }
        /// <summary>
        /// Each of the five material names pairs with the percent property of the same rank,
        /// Primary with PrimaryMaterialPercent and so on through Quinary.
        /// </summary>
        [System.ComponentModel.DefaultValue("")]
        [Column(TypeName = "varchar")]
        public string PrimaryMaterial { get; set; }
        [System.ComponentModel.DefaultValue("")]
        [Column(TypeName = "varchar")]
        public string SecondaryMaterial { get; set; }
        [System.ComponentModel.DefaultValue("")]
        [Column(TypeName = "varchar")]
        public string TertiaryMaterial { get; set; }
        [System.ComponentModel.DefaultValue("")]
        [Column(TypeName = "varchar")]
        public string QuaternaryMaterial { get; set; }
        [System.ComponentModel.DefaultValue("")]
        [Column(TypeName = "varchar")]
        public string QuinaryMaterial { get; set; }
        [System.ComponentModel.DefaultValue("0")]
        public double PrimaryMaterialPercent { get; set; }
        [System.ComponentModel.DefaultValue("0")]
        public double SecondaryMaterialPercent { get; set; }
        [System.ComponentModel.DefaultValue("0")]
        public double TertiaryMaterialPercent { get; set; }
        [System.ComponentModel.DefaultValue("0")]
        public double QuaternaryMaterialPercent { get; set; }
        [System.ComponentModel.DefaultValue("0")]
        public double QuinaryMaterialPercent { get; set; }
        /// <summary>
        /// Same JsonIgnore back-reference pattern as ItemEquipment.Item, with the same null result
        /// after deserialising.
        /// </summary>
        [JsonIgnore]
        public virtual Item Item { get; set; }
    }

    //Дополнительные данные о предмете, корабль
    public class ItemShip
    {
        [Key()]
        [Column(TypeName = "varchar")]
        [ForeignKey("Item")]
        public string ItemShipName { get; set; }
        [System.ComponentModel.DefaultValue("0")]
        public int LifeSupportingSystem { get; set; }
        [System.ComponentModel.DefaultValue("0")]
        public int Sensors { get; set; }
        [System.ComponentModel.DefaultValue("0")]
        public int CPU { get; set; }
        [System.ComponentModel.DefaultValue("0")]
        public int MaxPowerGrid { get; set; }
        [System.ComponentModel.DefaultValue("0")]
        public int Armor { get; set; }
        [System.ComponentModel.DefaultValue("0")]
        public int RigSlotCount { get; set; }
        [System.ComponentModel.DefaultValue("0")]
        public int Drive { get; set; }
        [System.ComponentModel.DefaultValue("0")]
        public int Signature { get; set; }
        [System.ComponentModel.DefaultValue("0")]
        public double Inertia { get; set; }
        [System.ComponentModel.DefaultValue("0")]
        public int AngleVelocity { get; set; }
        [System.ComponentModel.DefaultValue("0")]
        public int BaseArmor { get; set; }
        [System.ComponentModel.DefaultValue("0")]
        public int Mass { get; set; }
        /// <summary>
        /// The nine SlotS properties and the five Weapon properties are separate int columns, not a
        /// collection, so code reading them must name each one.
        /// </summary>
        [System.ComponentModel.DefaultValue("0")]
        public int SlotS1 { get; set; }
        [System.ComponentModel.DefaultValue("0")]
        public int SlotS2 { get; set; }
        [System.ComponentModel.DefaultValue("0")]
        public int SlotS3 { get; set; }
        [System.ComponentModel.DefaultValue("0")]
        public int SlotS4 { get; set; }
        [System.ComponentModel.DefaultValue("0")]
        public int SlotS5 { get; set; }
        [System.ComponentModel.DefaultValue("0")]
        public int SlotS6 { get; set; }
        [System.ComponentModel.DefaultValue("0")]
        public int SlotS7 { get; set; }
        [System.ComponentModel.DefaultValue("0")]
        public int SlotS8 { get; set; }
        [System.ComponentModel.DefaultValue("0")]
        public int SlotS9 { get; set; }
        [System.ComponentModel.DefaultValue("0")]
        public int Weapon1 { get; set; }
        [System.ComponentModel.DefaultValue("0")]
        public int Weapon2 { get; set; }
        [System.ComponentModel.DefaultValue("0")]
        public int Weapon3 { get; set; }
        [System.ComponentModel.DefaultValue("0")]
        public int Weapon4 { get; set; }
        [System.ComponentModel.DefaultValue("0")]
        public int Weapon5 { get; set; }
        [System.ComponentModel.DefaultValue("0")]
        public string PrimarySkill { get; set; }
        [System.ComponentModel.DefaultValue("")]
        public string SecondarySkill { get; set; }
        [System.ComponentModel.DefaultValue("")]
        public string TertiarySkill { get; set; }
        [System.ComponentModel.DefaultValue("")]
        public int PrimarySkillLevel { get; set; }
        [System.ComponentModel.DefaultValue("0")]
        public int SecondarySkillLevel { get; set; }
        [System.ComponentModel.DefaultValue("0")]
        public int TertiarySkillLevel { get; set; }
        [System.ComponentModel.DefaultValue("0")]
        public int ViewType { get; set; }
      
        /// <summary>
        /// Same JsonIgnore back-reference pattern as ItemEquipment.Item.
        /// </summary>
        [JsonIgnore]
        public virtual Item Item { get; set; }
    }

    //Дополнительные данные о предмете, навык
    public class ItemSkill
    {
        /// <summary>
        /// The key doubles as the foreign key to Item, so a skill's name is its item's name.
        /// </summary>
        [Key()]
        [Column(TypeName = "varchar")]
        [ForeignKey("Item")]
        public string Name { get; set; }
        /// <summary>
        /// Uses the same three skill-name and skill-level pairs as ItemEquipment and ItemShip.
        /// </summary>
        [System.ComponentModel.DefaultValue("")]
        [Column(TypeName = "varchar")]
        public string PrimarySkill { get; set; }
        [System.ComponentModel.DefaultValue("")]
        [Column(TypeName = "varchar")]
        public string SecondarySkill { get; set; }
        [System.ComponentModel.DefaultValue("")]
        [Column(TypeName = "varchar")]
        public string TertiarySkill { get; set; }
        [System.ComponentModel.DefaultValue("1")]
        public int Difficult { get; set; }
        [System.ComponentModel.DefaultValue("0")]
        public int PrimarySkillLevel { get; set; }
        [System.ComponentModel.DefaultValue("0")]
        public int SecondarySkillLevel { get; set; }
        [System.ComponentModel.DefaultValue("0")]
        public int TertiarySkillLevel { get; set; }
        [JsonIgnore]
        public virtual Item Item { get; set; }
    }

    //Изучаемые персонажем навыки
    public class LearningSkill
    {
        /// <summary>
        /// Three-part key (character, skill, level), so one character may hold a separate row for
        /// each level of the same skill.
        /// </summary>
        [Key]
        [Column(Order = 1, TypeName = "varchar")]
        public string CharacterName { get; set; }
        [Key]
        [Column(Order = 2, TypeName = "varchar")]
        public string SkillName { get; set; }
        [Key]
        [Column(Order = 3)]
        [System.ComponentModel.DefaultValue("0")]
        public int CurrentLearningLevel { get; set; }
        [System.ComponentModel.DefaultValue("0")]
        public Int64 Progress { get; set; }
        /// <summary>
        /// Both dates are nullable, so a row can exist with neither time set.
        /// </summary>
        public DateTime? StartDate { get; set; }
        public DateTime? EndDate { get; set; }
    }
}
