/*
 * Chooses the menu row layout per item: sub-category items get the sub-category layout and all
 * others get the category layout. The layout resource id itself serves as the view type, which
 * GetItemLayoutId returns unchanged.
 */
using GartaVel.Core.Models;
using MvvmCross.Droid.Support.V7.RecyclerView.ItemTemplates;

namespace GartaVel.Droid.DataTemplateSelectors
{
    public class MenuTemplateSelector : MvxTemplateSelector<MenuItem>
    {
        public override int GetItemLayoutId(int fromViewType)
        {
            return fromViewType;
        }

        protected override int SelectItemViewType(MenuItem forItemObject)
        {
            if (forItemObject.IsSubCategory)
                return Resource.Layout.AppBarMenuSubCategoryItemView;

            return Resource.Layout.AppBarMenuCategoryItemView;
        }
    }
}
