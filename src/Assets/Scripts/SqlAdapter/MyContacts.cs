/*
 * Contact-list entry linking a character to a contact name; the pair is a composite key, so each
 * contact appears once per character.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace SqlAdapter
{
    public class MyContacts
    {
        [Key]
        [Column(Order = 1, TypeName = "varchar")]
        public string CharacterName { get; set; }
        [Key]
        [Column(Order = 2, TypeName = "varchar")]
        public string ContactName { get; set; }
    }
}
