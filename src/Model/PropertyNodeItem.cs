/*
 * Node of a checkable tree, holding display fields, a parent link, and children as both a plain
 * list and an observable collection.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace PCBIM.Model
{
    public class PropertyNodeItem
    {
        public string Img { get; set; }
        public string DisplayName { get; set; }
        public string Name { get; set; }
        public string Number { get; set; }
        public List<PropertyNodeItem> ChildrenNodes { get; set; }

        public ObservableCollection<PropertyNodeItem> ObservableChildrenNodes { get; set; }

        public PropertyNodeItem ParentNodeItem { get; set; }

        public bool IsChecked { get; set; }

        public PropertyNodeItem()
        {
            // Only ChildrenNodes starts out empty. ObservableChildrenNodes and ParentNodeItem stay
            // null until a caller sets them.
            ChildrenNodes = new List<PropertyNodeItem>();
        }
    }
}
