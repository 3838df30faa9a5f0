/*
 * Empty class that holds no state and has a do-nothing constructor.
 */
namespace Lordenix.DataAwareObject
{
    public class TableChangeResult
    {
        public TableChangeResult()
        { 
        }
    }
}
