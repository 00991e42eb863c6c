/*
 * Entity for a character's mission: its tree and node, the last valid start time, a finished flag,
 * source and target agents with their system and instance, an item with count, and a code.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace SqlAdapter
{
    public class Mission
    {
        /// <summary>
        /// The key is assigned by the application, not generated.
        /// </summary>
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public long Id { get; set; }
        /// <summary>
        /// Indexed to support lookups by character name.
        /// </summary>
        [Index]
        [Column(TypeName = "varchar")]
        public string CharacterName { get; set; }
        public long TreeId { get; set; }
        public long NodeId { get; set; }
        public DateTime LastValidTimeOfStart { get; set; }
        public bool IsFinished { get; set; }
        public string AgentNameFrom { get; set; }
        public int SystemIdFrom { get; set; }
        public int InstanceIdFrom { get; set; }
        public string AgentNameTo { get; set; }
        public int SystemIdTo { get; set; }
        public int InstanceIdTo { get; set; }
        public string Item { get; set; }
        public int Count { get; set; }

        public string MissionCode { get; set; }
    }
}
