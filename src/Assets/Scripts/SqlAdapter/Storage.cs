using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Newtonsoft.Json;

namespace SqlAdapter
{
    public class Storage : ICommonItem
    {
        /// <summary>
        /// The caller assigns Id; the database does not generate it.
        /// </summary>
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        [Key]
        public int Id { get; set; }

        [Column(TypeName = "varchar")]
        public string CharacterName { get; set; }
        [Column(TypeName = "varchar")]
        public string StationName { get; set; }
        [DefaultValue("1")]
        public int Count { get; set; }
        [DefaultValue("100")]
        public int CurrentHP { get; set; }
        [Column(TypeName = "varchar")]
        public string ItemName { get; set; }


    }

    /// <summary>
    /// Обобщенный предмет со склада, без указания id, используется при необходимости передавать инфу в сторону клиента (выводить в таблице с параметрами) не через таблицу предметов
    /// </summary>
    public class CommonItem : ICommonItem
    {
        public string ItemName { get; set; }
        public int Count { get; set; }
        public int CurrentHP { get; set; }
    }

    /// <summary>
    /// The composite key allows one skill row per character; repeating a skill for a character
    /// violates the key.
    /// </summary>
    public class UserSkill
    {
        [Key]
        [Column(Order = 1, TypeName = "varchar")]
        public string CharacterName { get; set; }

        [Key]
        [Column(Order = 2, TypeName = "varchar")]
        public string SkillName { get; set; }
        [DefaultValue("0")]
        public int Level { get; set; }

        [DefaultValue("1")]
        public int CurrentLoadLevel { get; set; }

        /// <summary>
        /// сколько осталось часов изучать навык в очереди (целое число)
        /// </summary>
        [DefaultValue("0")]
        public long StopedProgress { get; set; }
    }

    /// <summary>
    /// The composite key lets each character hold a given production scheme at most once.
    /// </summary>
    public class UserProductionScheme
    {
        [Key]
        [Column(Order = 1, TypeName = "varchar")]
        public string CharacterName { get; set; }

        [Key]
        [Column(Order = 2, TypeName = "varchar")]
        public string ProductionSchemeName { get; set; }


    }
}
