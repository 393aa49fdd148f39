/*
 * Enumerates the kinds of value an input box result can be typed as, starting with Any.
 */
namespace SimpleDialog
{
    public enum InputBoxResultType
    {
        Any,
        Boolean,
        Byte,
        Char,
        Date,
        Decimal,
        Double,
        Float,
        Int16,
        Int32,
        Int64,
        UInt16,
        UInt32,
        UInt64
    }
}
