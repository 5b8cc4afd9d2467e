/*
 * Declares two callbacks keyed by item position; the second also receives an integer direction.
 */
namespace GartaVel.Droid.Interfaces
{
    public interface IItemTouchHelperAdapter
    {
        void OnItemDismiss(int position);
        void OnItemSwipeDirection(int position, int direction);
    }
}
