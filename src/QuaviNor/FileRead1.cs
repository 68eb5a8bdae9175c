/*
 * Subclass of FileRead that adds no members and behaves exactly like it.
 */
namespace QuaviNor
{
    public class FileRead1 : FileRead
    {
        public FileRead1() {
        }
    }
}
