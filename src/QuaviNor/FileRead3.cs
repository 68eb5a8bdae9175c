/*
 * Subclass of FileRead with only an empty constructor, so it keeps FileRead's behaviour unchanged.
 */
namespace QuaviNor
{
    public class FileRead3 : FileRead
    {
        public FileRead3() {
        }
    }
}
