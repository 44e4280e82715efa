/*
 * Internal enum declaring five contexts: array, object, property, non-property, value.
 */
namespace LitJson {

    internal enum Condition
    {
        InArray,
        InObject,
        NotAProperty,
        Property,
        Value
    }
}
