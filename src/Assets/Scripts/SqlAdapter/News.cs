/*
 * Entity for a news item posted to a named channel, with a date, text and type.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace SqlAdapter
{
    public class News
    {
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int NewsID { get; set; }
        public DateTime NewsDate { get; set; }
        [Column(TypeName = "varchar")]
        public string Text { get; set; }
        public NewsType Type { get; set; }
        [Column(TypeName = "varchar")]
        public string NewsChannelName { get; set; }

        /// <summary>
        /// Lives only on the in-memory object and is never stored in the table.
        /// </summary>
        [NotMapped]
        public int MaxNewsIndex { get; set; }
    }
}
