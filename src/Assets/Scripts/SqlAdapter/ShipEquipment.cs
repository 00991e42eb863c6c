/*
 * Entity for a module fitted in one slot of a ship, keyed by ship ID and slot ID together. Only
 * the item name is stored. The Item property resolves the name through the data source on first
 * read and caches the result, and assigning Item updates ItemName to match. Target, activation
 * time and active state are kept in memory only.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Newtonsoft.Json;

namespace SqlAdapter
{
    public class ShipEquipment
    {
        public ShipEquipment()
        {
        }

        [Key]
        [Column(Order = 1)]
        public int ShipId { get; set; }

        [Key]
        [Column(Order = 2)]
        public int SlotId { get; set; }
        [DefaultValue("100")]
        public int CurrentHP { get; set; }

        [Column(TypeName = "varchar")]
        [DefaultValue("")]
        public virtual string ItemName { get; set; }

        [JsonIgnore]
        [NotMapped]
        public virtual Item Item
        {
            get
            {
                // The lookup runs only while the cache is null. Once an item is found it is
                // reused, so changing ItemName alone does not refresh Item.
                if (_item == null)
                {
                    _item = DataSource.Source.GetItemByItemName(ItemName);
                }
                return _item;
            }
            set
            {
                // The value must not be null, because its Name is read to keep ItemName in step.
                _item = value;
                ItemName = _item.Name;
            }
        }
        [NotMapped]
        private Item _item;

        /// <summary>
        /// цель
        /// </summary>
        [NotMapped]
        public Target Target;
        // время последней активации
        [NotMapped]
        public long LastUpdate;
        // активен ли в данный момент приемник
        [NotMapped]
        public bool IsActiveNow;
    }
}
