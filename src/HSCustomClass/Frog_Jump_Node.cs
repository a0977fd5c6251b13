/*
 * Records a start point and an end point for the loop named by loopIndex, with a chuck angle at
 * each end. All values come from the constructor and stay writable through properties.
 */
using BelvoLio.MathHanle;

namespace BelvoLio.HSCustomClass
{
    class Frog_Jump_Node
    {
        private int _loopIndex;

        /// <summary>
        /// The two points are stored as references, not copies, so later changes to those vector
        /// objects show through this node.
        /// </summary>
        public Frog_Jump_Node(HSMathVector3D curLoopStartPoint, double curLoopStartChuckAngle, HSMathVector3D curLoopEndPoint, double curLoopEndChuckAngle, int loopIndex)
        {
            _curLoopStartPoint = curLoopStartPoint;
            _curLoopStartChuckAngle = curLoopStartChuckAngle;
            _curLoopEndPoint = curLoopEndPoint;
            _curLoopEndChuckAngle = curLoopEndChuckAngle;
            _loopIndex = loopIndex;
        }


        HSMathVector3D _curLoopStartPoint;
        public HSMathVector3D curLoopStartPoint
        {
            get { return _curLoopStartPoint; }
            set { _curLoopStartPoint = value; }
        }

        /// <summary>
        /// Angles are plain doubles; no unit or range is enforced here.
        /// </summary>
        double _curLoopStartChuckAngle;
        public double curLoopStartChuckAngle
        {
            get { return _curLoopStartChuckAngle; }
            set { _curLoopStartChuckAngle = value; }
        }

        HSMathVector3D _curLoopEndPoint;
        public HSMathVector3D curLoopEndPoint
        {
            get { return _curLoopEndPoint; }
            set { _curLoopEndPoint = value; }
        }

        double _curLoopEndChuckAngle;
        public double curLoopEndChuckAngle
        {
            get { return _curLoopEndChuckAngle; }
            set { _curLoopEndChuckAngle = value; }
        }

        public int loopIndex
        {
            get { return _loopIndex; }
            set { _loopIndex = value; }
        }


    }
}
