/*
 * Watch list item variant adding an IsCovering flag that defaults to false.
 */
namespace GartaVel.Core.Models
{
    public class WatchlistsItemTutorialModel : WatchlistItemModel
    {
        public bool IsCovering { get; set; } = false;
    }
}
