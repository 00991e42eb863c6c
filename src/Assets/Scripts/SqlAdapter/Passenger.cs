/*
 * Entity for a character's state in the world: ship, current and destination system and instance,
 * position, avatar, station and capsule status, and corporation.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Newtonsoft.Json;

namespace SqlAdapter
{
    public class Passenger
    {
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Id { get; set; }
        public int ShipId { get; set; }
        public int InstanceID { get; set; }
        public int SystemID { get; set; }
        public int DestinationSystemID { get; set; }
        public int DestinationInstanceID { get; set; }
        /// <summary>
        /// Nullable and still mapped to the database, but left out of JSON output.
        /// </summary>
        [JsonIgnore]
        public DateTime? ArrivalTime { get; set; }
        /// <summary>
        /// DefaultValue is only metadata and does not assign X or Y; they start at 0 from the
        /// type's default.
        /// </summary>
        [DefaultValue("0")]
        public double X { get; set; }
        [DefaultValue("0")]
        public double Y { get; set; }

        [Column(TypeName = "varchar")]
        public string PassengerName { get; set; }
        public int AvatarId { get; set; }

        public bool InStation { get; set; }

        public bool InCapsule { get; set; }
        public int EnergyForMinutes { get; set; }
        public int MaxCapsuleEnergy { get; set; }
        public DateTime? DropCapsuleToSpaceTime { get; set; }


        /// <summary>
        /// Virtual so Entity Framework can load the related corporation through a proxy.
        /// </summary>
        public virtual Corporation Corporation { get; set; }


    }
}
