using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using garneRix;
using garneRix.DataModel;

using System.Windows.Threading;

using aeroLang;

namespace aeroView
{
    #region TreeLayout

    /// <summary>
    /// This class records the expanded state of the nodes in a tree viewer, as well
    /// as the ID of the selected node.
    /// </summary>
    public class TreeLayout
    {
        private string selectedItemId;

        /// <summary>
        /// Gets and sets the ID of the selected tree node.
        /// </summary>
        public string SelectedItemId
        {
            get { return selectedItemId; }
            set
            {
                selectedItemId = value;
            }
        }

        /// <summary>
        /// The collection of tree nodes that are expanded.  These are recorded as IDs.
        /// </summary>
        public List<string> ExpandedNodeIds
        {
            get
            {
                return expandedNodeIds;
            }
        }

        /// <summary>
        /// A helper method which returns true if the supplied node ID is in the expanded
        /// node list.
        /// </summary>
        /// <param name="nodeId">The ID of the node to check.</param>
        /// <returns>True if the node is expanded, otherwise false.</returns>
        public bool IsNodeExpanded(string nodeId)
        {
            // Linear search with ordinal string equality; a duplicate ID in the list does no harm
            // here.
            return expandedNodeIds.Contains(nodeId);
        }

        // A list of expanded node IDs.
        private readonly List<string> expandedNodeIds = new List<string>();
    }

    #endregion
}
