/*
 * Declares the Key and ForeignKey attributes; ForeignKey's constructor ignores its argument.
 */
namespace System.ComponentModel.DataAnnotations
{
    public class KeyAttribute : Attribute
    {}

    public class ForeignKeyAttribute : Attribute
    {
        public ForeignKeyAttribute(string v)
        {

        }
    }
}
