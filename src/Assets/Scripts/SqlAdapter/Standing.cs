/*
 * Relation value between two corporations, keyed by the ordered pair of names, so A-to-B and
 * B-to-A are separate rows.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace SqlAdapter
{
    public class Standing
    {
        [Key]
        [Column(Order = 1)]
        public string CorporationName1 { get; set; }
        [Key]
        [Column(Order = 2)]
        public string CorporationName2 { get; set; }
        [DefaultValue("0")]
        public int Ratio { get; set; }
    }
}
