/*
 * Entity mapping for stored login credentials, keyed by the name, with both strings stored as
 * varchar.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace SqlAdapter
{
    public class Login
    {
        [Key]
        [Column(TypeName = "varchar")]
        public string Name { get; set; }
        [Column(TypeName = "varchar")]
        public string Pass { get; set; }
    }
}
