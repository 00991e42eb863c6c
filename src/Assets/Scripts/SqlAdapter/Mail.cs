/*
 * Entity for a message sent from one character to another, with a topic, a text body and a read
 * flag.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace SqlAdapter
{
    public class Mail
    {
        /// <summary>
        /// The database does not generate this key, so the caller must assign a unique ID before
        /// saving.
        /// </summary>
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int ID { get; set; }
        [Column(TypeName = "varchar")]
        public string SendCharacter { get; set; }
        [Column(TypeName = "varchar")]
        public string ReceiveCharacter { get; set; }
        [Column(TypeName = "varchar")]
        [DefaultValue("")]
        public string Topic { get; set; }
        /// <summary>
        /// The body uses the text column type, while the other strings use varchar.
        /// </summary>
        [Column(TypeName = "text")]
        [DefaultValue("")]
        public string Data { get; set; }
        [DefaultValue("False")]
        public bool Read { get; set; }
    }
}
