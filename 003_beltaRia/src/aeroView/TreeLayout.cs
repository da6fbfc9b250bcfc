/*
 * Holds a tree view's remembered state: the selected item's id and a caller-filled list of
 * expanded node ids.
 */
using System.Collections.Generic;

namespace aeroView
{
    public class TreeLayout
    {
        private string selectedItemId;
        public string SelectedItemId
        {
            get { return this.selectedItemId; }
            set { this.selectedItemId = value; }
        }

        private readonly List<string> expandedNodeIds = new List<string>();
        public List<string> ExpandedNodeIds { get { return this.expandedNodeIds; } }
        /// <summary>
        /// A linear search of the list, so duplicate ids do not change the answer.
        /// </summary>
        public bool IsNodeExpanded(string nodeId)
        {
            return this.expandedNodeIds.Contains(nodeId);
        }
    }
}
