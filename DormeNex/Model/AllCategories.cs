/*
 * Holds four category levels as flat lists, tied together by id fields on their items. Each list
 * starts empty, so reading one before it is assigned gives an empty list, not null.
 */
using System.Collections.Generic;

namespace DormeNex.Model
{
    public class AllCategories
    {
        public List<Category> Categories { get; set; } = new List<Category>();
        public List<MainCategory> MainCategories { get; set; } = new List<MainCategory>();
        public List<SubCategory> SubCategories { get; set; } = new List<SubCategory>();
        public List<FourCategory> FourCategories { get; set; } = new List<FourCategory>();
    }
}
