/*
 * Entity for a character's ship: name, type, location, shield, armor, hull, energy, angle, fuel
 * and hangar, with its cargo and fitted equipment as collections. Shield cooldown, bounty and
 * pilot avatar exist only in memory.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace SqlAdapter
{
    public class Ship
    {
        /// <summary>
        /// Both collections start empty, so code can add cargo or equipment to a new ship without a
        /// null check.
        /// </summary>
        public Ship()
        {
            this.Cargo = new List<Cargo>();
            UserShipEquipment = new List<ShipEquipment>();
        }

        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Id { get; set; }
        [Column(TypeName = "varchar")]
        public string CharacterName { get; set; }

        [Column(TypeName = "varchar")]
        [DefaultValue(" ")]
        public string Name { get; set; }
        [Column(TypeName = "varchar")]
        [DefaultValue(" ")]
        public string Type { get; set; }

        public int InstanceID { get; set; }
        public int SystemID { get; set; }
        [DefaultValue("100")]
        public int Shield { get; set; }
        /// <summary>
        /// NotMapped values are never saved, so they read as zero each time the ship is loaded from
        /// the database.
        /// </summary>
        [NotMapped]
        public int ShieldCooldown { get; set; }

        [NotMapped]
        public int Bounty { get; set; }

        [DefaultValue("100")]
        public int Armor { get; set; }
        [DefaultValue("100")]
        public int Hull { get; set; }
        [DefaultValue("100")]
        public int CurrentEnergy { get; set; }
        [DefaultValue("100")]
        public double CurrentAngle { get; set; }
        [DefaultValue("100")]
        public int CurrentFuel { get; set; }
        [DefaultValue("0")]
        public int HangarNumber { get; set; }
        [NotMapped]
        public int PilotAvatarId { get; set; }

        /// <summary>
        /// Cargo is left out of JSON, while equipment is serialized with the ship.
        /// </summary>
        [JsonIgnore]
        public virtual List<Cargo> Cargo { get; set; }

        public virtual List<ShipEquipment> UserShipEquipment { get; set; }


    }
}
