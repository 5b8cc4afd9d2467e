/*
 * Stores a view model Type that callers set and read, with no other logic.
 */
using System;
using GartaVel.Core.Helpers.Interfaces;
using GartaVel.Core.ViewModels;

namespace GartaVel.Core.Helpers
{
    public class NavigationHelper : INavigationHelper
    {
        public Type CurrentViewModel { get; set; }
    }
}
