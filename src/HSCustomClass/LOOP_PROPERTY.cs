/*
 * Carries per-loop settings for one part: four boolean flags, the part length, an unload delay,
 * and integer indices and IDs. The constructor takes these in a different order from the field
 * declarations, so callers must follow the parameter list. Every value stays writable through a
 * property, and none is validated.
 */
namespace BelvoLio.HSCustomClass
{
    class LOOP_PROPERTY
    {
        bool _isFlyCutOn;
        bool _isNoPierce;
        bool _isCommonLineCut;
        bool _isLoopAdjacentToCommonLineCut;
        double _curPartLength;
        int _partIndex;
        int _curloopIndex;

        int _activePartLoopID;
        int _prePartSequenceID;
        /// <summary>
        /// Stored as a double despite the i prefix, so a fractional delay is kept exactly as
        /// passed.
        /// </summary>
        double _iUnloadDelay;


        /// <summary>
        /// isLoopAdjacentToCommonLineCut comes before isCommonLineCut, and iUnloadDelay,
        /// activePartLoopID and prePartSequenceID come before partIndex and curloopIndex. Swapping
        /// the two adjacent bool or int arguments still compiles, because each pair shares a type.
        /// </summary>
        public LOOP_PROPERTY(bool isFlyCutOn, bool isNoPierce, bool isLoopAdjacentToCommonLineCut, bool isCommonLineCut, double curPartLength, double iUnloadDelay, int activePartLoopID, int prePartSequenceID, int partIndex, int curloopIndex)
        {
            _isFlyCutOn = isFlyCutOn;
            _isNoPierce = isNoPierce;
            _isCommonLineCut = isCommonLineCut;
            _isLoopAdjacentToCommonLineCut = isLoopAdjacentToCommonLineCut;
            _curPartLength = curPartLength;
            _partIndex = partIndex;
            _curloopIndex = curloopIndex;
            _activePartLoopID = activePartLoopID;
            _prePartSequenceID = prePartSequenceID;
            _iUnloadDelay = iUnloadDelay;

        }

        public bool isFlyCutOn
        {
            get { return _isFlyCutOn; }
            set { _isFlyCutOn = value; }
        }


        public bool isNoPierce
        {
            get { return _isNoPierce; }
            set { _isNoPierce = value; }
        }

        public bool isLoopAdjacentToCommonLineCut
        {
            get { return _isLoopAdjacentToCommonLineCut; }
            set { _isLoopAdjacentToCommonLineCut = value; }
        }

        public bool isCommonLineCut
        {
            get { return _isCommonLineCut; }
            set { _isCommonLineCut = value; }
        }

        public double curPartLength
        {
            get { return _curPartLength; }
            set { _curPartLength = value; }
        }

        public int partIndex
        {
            get { return _partIndex; }
            set { _partIndex = value; }
        }

        public int curloopIndex
        {
            get { return _curloopIndex; }
            set { _curloopIndex = value; }
        }

        public double iUnloadDelay
        {
            get { return _iUnloadDelay; }
            set { _iUnloadDelay = value; }
        }

        public int activePartLoopID
        {
            get { return _activePartLoopID; }
            set { _activePartLoopID = value; }
        }

        public int prePartSequenceID
        {
            get { return _prePartSequenceID; }
            set { _prePartSequenceID = value; }
        }

    }
}
