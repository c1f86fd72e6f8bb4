/*
 * A flyout menu entry with Id and Title. Each new instance sets TargetType to HomeDetail until it
 * is changed.
 */
using System;

namespace DormeNex.Views.Menu
{
    public class HomeFlyoutMenuItem
    {
        public HomeFlyoutMenuItem()
        {
            TargetType = typeof(HomeDetail);
        }
        public int Id { get; set; }
        public string Title { get; set; }

        public Type TargetType { get; set; }
    }
}
