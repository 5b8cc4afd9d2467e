/*
 * Describes one menu entry for display and holds the async command it runs, with a flag for
 * closing the menu on execute.
 */
using MvvmCross.Commands;

namespace GartaVel.Core.Models
{
    public class MenuItem
    {
        public string Icon { get; set; }

        public string Title { get; set; }

        public bool IsSubCategory { get; set; }

        public bool IsNecessaryToCloseMenuOnExecute { get; set; }

        public IMvxAsyncCommand ClickCommand { get; set; }
    }
}
