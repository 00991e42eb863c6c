/*
 * Entity for a star system: map position, name, type, status, population, security level, three
 * economy types, nebula type and the collection of its instances.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace SqlAdapter
{
    public class StarSystem
    {
        /// <summary>
        /// The instance set starts empty, so instances can be added to a new system without a null
        /// check.
        /// </summary>
        public StarSystem()
        {
            this.Instance = new HashSet<Instance>();
        }
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int SystemsID { get; set; }
        [DefaultValue("0")]
        public double X { get; set; }
        [DefaultValue("0")]
        public double Y { get; set; }
        [Column(TypeName = "varchar")]
        [DefaultValue("")]
        public string Name { get; set; }
        [Column(TypeName = "varchar")]
        [DefaultValue("")]
        public string Type { get; set; }
        public StarStatus Status { get; set; }
        [DefaultValue("1000")]
        public int Population { get; set; }
        /// <summary>
        /// This default is a double literal, while the others are strings; in both forms it is
        /// metadata and does not set the property.
        /// </summary>
        [DefaultValue(1d)]
        public double SecurityLevel { get; set; }

        public EconomyEnum PrimaryEconomy { get; set; }
        public EconomyEnum SecondaryEconomy { get; set; }
        public EconomyEnum TertiaryEconomy { get; set; }

        public virtual ICollection<Instance> Instance { get; set; }

        [DefaultValue("0")]
        public int NebulaType { get; set; }
    }
}
