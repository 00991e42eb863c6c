/*
 * Entity for a station, keyed by system ID, instance ID and station name together, so a name only
 * has to be unique within one instance.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace SqlAdapter
{
    public class Station
    {
        [Key]
        [Column(Order = 1)]
        public int SystemsID { get; set; }
        [Key]
        [Column(Order = 2)]
        public int InstanceID { get; set; }
        [Key]
        [Column(Order = 3, TypeName = "varchar")]
        public string StationName { get; set; }
        [DefaultValue("0")]
        public double X { get; set; }
        [DefaultValue("0")]
        public double Y { get; set; }
        [DefaultValue("0")]
        public int StationType { get; set; }
        [DefaultValue("0")]
        public EconomyEnum PrimaryEconomy { get; set; }
        [DefaultValue("0")]
        public EconomyEnum SecondaryEconomy { get; set; }

        /// <summary>
        /// Virtual so Entity Framework can load the related corporation through a proxy.
        /// </summary>
        public virtual Corporation Corporation { get; set; }
    }
}
