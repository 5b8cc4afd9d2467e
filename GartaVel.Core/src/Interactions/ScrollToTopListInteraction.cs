/*
 * Declares an empty class with no members of its own.
 */
using GartaVel.Core.Enums;

namespace GartaVel.Core.Interactions
{
    public class ScrollToTopListInteraction
    {
    }
}
