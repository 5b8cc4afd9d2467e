/*
 * Exposes a settable Type naming the current view model class.
 */
using System;

namespace GartaVel.Core.Helpers.Interfaces
{
    public interface INavigationHelper
    {
        Type CurrentViewModel { get; set; }
    }
}
