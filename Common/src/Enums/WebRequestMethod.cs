/*
 * HTTP verbs, with Undefined as the zero default, followed by GET through DELETE.
 */
namespace Common.Enums
{
    public enum WebRequestMethod { Undefined = 0, GET, POST, PUT, DELETE};
}
