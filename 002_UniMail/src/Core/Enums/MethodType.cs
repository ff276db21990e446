/*
 * Enumerates HTTP methods, numbered from 1, so the default value 0 matches no member.
 */
namespace UniMail.Core.Enums
{
    public enum MethodType
    { 
        GET = 1,
        POST = 2,
        PUT = 3,
        DELETE = 4,
        HEAD = 5,
        OPTIONS = 6,
        PATCH = 7,
        MERGE = 8,
        COPY = 9
    }
}
