/*
 * Inherits OutputDataLine's open, start, write, stop and close, adding nothing.
 */
namespace ZenriNex
{
    public class SourceDataLine : OutputDataLine
    {
    }
}
