/*
 * Mutable holder for header settings, filled in by the constructor and readable or writable
 * through properties with no validation. It holds three double dimensions, an assembly-mode flag
 * and two integer codes.
 */
namespace BelvoLio.HSCustomClass
{
    class FILE_HEAD_INFO
    {
        double _tubeDiameter;
        double _tubeWidth;
        double _tubeHeight;
        bool _isASMMode;
        /// <summary>
        /// Both integer codes are kept as given; their allowed values are not checked here.
        /// </summary>
        int _partProfileType;
        int _useSupport;

        /// <summary>
        /// Arguments are copied straight into the fields, with no range or sign checks.
        /// </summary>
        public FILE_HEAD_INFO(double tubeDiameter, double tubeWidth, double tubeHeight, bool isASMMode, int partProfileType, int useSupport)
        {
            _tubeDiameter = tubeDiameter;
            _tubeWidth = tubeWidth;
            _tubeHeight = tubeHeight;
            _isASMMode = isASMMode;
            _partProfileType = partProfileType;
            _useSupport = useSupport;

        }

        public double tubeDiameter
        {
            get { return _tubeDiameter; }
            set { _tubeDiameter = value; }
        }


        public double tubeWidth
        {
            get { return _tubeWidth; }
            set { _tubeWidth = value; }
        }

        public double tubeHeight
        {
            get { return _tubeHeight; }
            set { _tubeHeight = value; }
        }

        public bool isASMMode
        {
            get { return _isASMMode; }
            set { _isASMMode = value; }
        }

        public int partProfileType
        {
            get { return _partProfileType; }
            set { _partProfileType = value; }
        }

        public int useSupport
        {
            get { return _useSupport; }
            set { _useSupport = value; }
        }

    }
}
