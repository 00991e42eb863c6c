/*
 * Declares attribute types and constants under the data-annotations schema namespace so the entity
 * annotations compile. Each attribute has an empty body, and DatabaseGeneratedAttribute's
 * constructor ignores its argument.
 */
namespace System.ComponentModel.DataAnnotations.Schema
{
    public class NotMappedAttribute : Attribute
    {

    }

    public class DatabaseGeneratedOption
    {
        public const int Identity = 0;
        public const int None = 0;
    }
    public class ColumnAttribute : Attribute
    {
        public int Order;

        public string TypeName { get; set; }
    }
    public class DatabaseGeneratedAttribute:Attribute
    {
        public DatabaseGeneratedAttribute(int identity)
        {

        }
    }
    class IndexAttribute:Attribute
    {

    }
}
