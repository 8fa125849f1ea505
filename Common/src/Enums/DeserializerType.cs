/*
 * Response body formats, with Undefined as 0, the default for an uninitialized value.
 */
namespace Common.Enums
{
    public enum DeserializerType { Undefined=0, Json, Xml, OctetStream };
}
