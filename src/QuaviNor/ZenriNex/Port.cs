/*
 * Declares an empty internal class holding only a parameterless constructor.
 */
namespace QuaviNor.ZenriNex
{
    class Port
    {
        public Port() { }
    }
}
