/*
 * A Student subclass that adds no members; its constructor does nothing.
 */
namespace DorreLix
{
    public class SyncData : Student
    {
        public SyncData()
        {

        }
    }
}
