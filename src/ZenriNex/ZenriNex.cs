/*
 * Declares a public class that has no members.
 */
namespace ZenriNex
{
    public class ZenriNex
    {
    }
}
