/*
 * Declares DataLine, an internal class with only an empty public constructor.
 */
namespace QuaviNor.ZenriNex
{
    class DataLine
    {

        public DataLine()
        {
    
        }
      

    }
}
