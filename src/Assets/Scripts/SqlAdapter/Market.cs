/*
 * Entity for a market listing: a character's offer of a named item, with price and count, located
 * by system and instance.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace SqlAdapter
{
    public class Market
    {
        public int SystemID { get; set; }
        public int InstanceID { get; set; }
        /// <summary>
        /// Listing IDs come from the application, not the database, so each new row needs a unique
        /// value assigned.
        /// </summary>
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Id { get; set; }
        [Column(TypeName = "varchar")]
        public string CharacterName { get; set; }
        [DefaultValue("1")]
        public int Price { get; set; }
        [DefaultValue("1")]
        public int Count { get; set; }
        [Column(TypeName = "varchar")]
        public string ItemName { get; set; }
    }
}
