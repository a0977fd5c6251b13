/*
 * Pairs a contour index with a list of NCI_Node id/value entries. The list reference is kept as
 * given, so the caller and this object see the same edits.
 */
using System.Collections.Generic;

namespace BelvoLio.HSCustomClass
{
    class NCI_Loop_Node
    {
        int _contourIndex;
        List<NCI_Node> _nCI_Nodes;

        public NCI_Loop_Node(int contourIndex, List<NCI_Node> nCI_Nodes)
        {
            _contourIndex = contourIndex;
            _nCI_Nodes = nCI_Nodes;

        }

        public int contourIndex
        {
            get { return _contourIndex; }
            set { _contourIndex = value; }
        }

        public List<NCI_Node> nCI_Nodes
        {
            get { return _nCI_Nodes; }
            set { _nCI_Nodes = value; }
        }

    }
}
