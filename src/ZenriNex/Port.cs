/*
 * Declares an internal class with nothing inside it.
 */
namespace ZenriNex
{
    class Port {
    }
}
