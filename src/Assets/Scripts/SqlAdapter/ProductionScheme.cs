/*
 * Entity describing how an item is produced: the result name, time needed, line type, up to five
 * ingredient name and count pairs, and up to three skill requirements with levels. Its key is also
 * the foreign key to Item, so each scheme shares its name with an item row and there is at most
 * one scheme per item. Item and OnlyForNPC are hidden from JSON, so the client gets the recipe
 * data without them.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Newtonsoft.Json;

namespace SqlAdapter
{
    public class ProductionScheme
    {
        [Key]
        [ForeignKey("Item")]
        [Column(TypeName = "varchar")]
        public string SchemeName { get; set; }

        [Column(TypeName = "varchar")]
        public string ProductionResultName { get; set; }
        [DefaultValue("0")]
        public int TimeNeed { get; set; }
        [DefaultValue("0")]
        public ProductionLineType LineType { get; set; }

        /// <summary>
        /// There are exactly five ingredient slots. DefaultValue only marks an empty name and a
        /// zero count and does not assign them, so on a new object an unset name stays null.
        /// </summary>
        [DefaultValue("")]
        [Column(TypeName = "varchar")]
        public string Element1Name { get; set; }
        [DefaultValue("0")]
        public int Element1Count { get; set; }

        [DefaultValue("")]
        [Column(TypeName = "varchar")]
        public string Element2Name { get; set; }
        [DefaultValue("0")]
        public int Element2Count { get; set; }

        [DefaultValue("")]
        [Column(TypeName = "varchar")]
        public string Element3Name { get; set; }
        [DefaultValue("0")]
        public int Element3Count { get; set; }

        [DefaultValue("")]
        [Column(TypeName = "varchar")]
        public string Element4Name { get; set; }
        [DefaultValue("0")]
        public int Element4Count { get; set; }

        [DefaultValue("")]
        [Column(TypeName = "varchar")]
        public string Element5Name { get; set; }
        [DefaultValue("0")]
        public int Element5Count { get; set; }

        [DefaultValue("")]
        [Column(TypeName = "varchar")]
        public string PrimarySkill { get; set; }
        [DefaultValue("")]
        [Column(TypeName = "varchar")]
        public string SecondarySkill { get; set; }
        [DefaultValue("")]
        [Column(TypeName = "varchar")]
        public string TertiarySkill { get; set; }
        [DefaultValue("0")]
        public int PrimarySkillLevel { get; set; }
        [DefaultValue("0")]
        public int SecondarySkillLevel { get; set; }
        [DefaultValue("0")]
        public int TertiarySkillLevel { get; set; }

        /// <summary>
        /// Navigation to the item whose key equals SchemeName; skipped in JSON so the item is not
        /// serialized with the scheme.
        /// </summary>
        [JsonIgnore]
        public virtual Item Item { get; set; }
        /// <summary>
        /// Mapped to the database like the other columns, but excluded from JSON output.
        /// </summary>
        [JsonIgnore]
        public bool OnlyForNPC { get; set; }
    }
}
