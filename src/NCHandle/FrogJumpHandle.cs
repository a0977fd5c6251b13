/*
 * Turns a frog jump, a move from one cut's end point and rotation angle to the next cut's start,
 * into numbered NC lines written out through fileHandle. The caller fills the properties first,
 * then calls FrogJumpMove, which picks the motion style from partType and, for partType 2, from
 * how far the angle and the X position change. Every emitting method shares the same line-number
 * counter, lineNumIndex, so the numbers keep rising across calls. Each line is built as text, put
 * into fileHandle.content and passed on with Write().
 */
using BelvoLio.FileHandle;
using BelvoLio.HSCustomClass;
using BelvoLio.MathHanle;
using BelvoLio.NCHandle;
using System;
using System.Globalization;

namespace BelvoLio.NCHandle
{
    /// <summary>
    /// Holds no logic of its own beyond text building; all inputs come from the public properties,
    /// and the only state changed is lineNumIndex and whatever fileHandle does on Write().
    /// </summary>
    class FrogJumpHandle
    {
        private int _partType;
        private HSMathVector3D _startPoint;
        private HSMathVector3D _endPoint;
        private double _frogStartAngle;
        private double _frogEndAngle;
        /// <summary>
        /// Base N number; emitted numbers are this base plus ten times the running count.
        /// </summary>
        private int _inputNCLineNum;
        /// <summary>
        /// Counts lines emitted so far and is advanced once per line; callers read it back to
        /// continue numbering after the jump.
        /// </summary>
        private int _lineNumIndex;
        private double _rectTubeHeight;
        private double _rectTubeWidth;
        private double _tubeDiameter;
        private bool _isFlyCutOn;
        /// <summary>
        /// Must be assigned before any jump method runs, since every emitted line goes through it
        /// and a null here throws NullReferenceException.
        /// </summary>
        private CFileHandle _fileHandle;

        public FrogJumpHandle()
        {

        }

        /// <summary>
        /// 点到点的跳转--激光切圆
        /// </summary>
        public void FrogJumpMove()
        {
            int lineNum = 0;
            // Only types 1 and 2 produce output; 0, 3 and any other value write nothing and leave
            // lineNumIndex unchanged.
            switch (partType)
            {
                case 0:
                    break;
                case 1:
                    //先跳转到跳帧的最终角度，跳帧旋转只允许有角度跳转
                    lineNum = inputNCLineNum + (lineNumIndex + 1) * 10;
                    lineNumIndex += 1;
                    // Output is the same angle-then-XY pair that RectFrogJumpEqual0Degree writes.
                    fileHandle.content = "N" + lineNum.ToString() + " G1 A" + frogEndAngle.ToString("0.000", CultureInfo.InvariantCulture) + " F=P373" + "\r\n";
                    fileHandle.Write();

                    lineNum = inputNCLineNum + (lineNumIndex + 1) * 10;
                    lineNumIndex += 1;
                    fileHandle.content = "N" + lineNum.ToString() + " G0 X" + endPoint.X.ToString("0.000", CultureInfo.InvariantCulture) + " Y" + endPoint.Y.ToString("0.000", CultureInfo.InvariantCulture) + "\r\n";
                    fileHandle.Write();
                    break;

                case 2:
                    {
                        //旋转达到或超过90度，整体移动大于280要跳转，否则会有干涉
                        if (Math.Abs(frogEndAngle - frogStartAngle) >= 90 || Math.Abs(endPoint.X - startPoint.X) > 280)
                        {
                            RectFrogJumpOver90Degree();
                        }
                        else if (Math.Abs(frogEndAngle - frogStartAngle) < 90 && Math.Abs(frogEndAngle - frogStartAngle) >= 0.1)//小于90度的跳转方式
                        {
                            RectFrogJumpLess90Degree();
                        }
                        else//两角度相等有两种情况：0-0，90-90
                        {
                            RectFrogJumpEqual0Degree();
                        }
                    }
                    break;
                case 3:
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 矩管继承跳转--跳帧角度大于等于90度的情况
        /// </summary>
        public void RectFrogJumpOver90Degree()
        {
            int lineNum = 0;
            //打开飞行切割开关
            if (isFlyCutOn)
            {
                // Two extra lines are written only when flying cut is on, and they come before the
                // Z lift.
                lineNum = inputNCLineNum + (lineNumIndex + 1) * 10;
                lineNumIndex += 1;
                fileHandle.content = "N" + lineNum.ToString() + " M14" + "\r\n";
                fileHandle.Write();

                lineNum = inputNCLineNum + (lineNumIndex + 1) * 10;
                lineNumIndex += 1;
                fileHandle.content = "N" + lineNum.ToString() + " G10" + "\r\n";
                fileHandle.Write();
            }

            //Z轴抬升到圆管外径的距离
            lineNum = inputNCLineNum + (lineNumIndex + 1) * 10;
            lineNumIndex += 1;
            // Numbers use a fixed three-decimal format with the invariant culture, so a diameter
            // of 60.5 is written as "60.500" with a dot on any system locale.
            fileHandle.content = "N" + lineNum.ToString() + " G0 Z" + tubeDiameter.ToString("0.000", CultureInfo.InvariantCulture) + "\r\n";
            fileHandle.Write();

            //再跳转到跳帧的最终角度，跳帧旋转只允许有角度跳转
            lineNum = inputNCLineNum + (lineNumIndex + 1) * 10;
            lineNumIndex += 1;
            fileHandle.content = "N" + lineNum.ToString() + " G1 A" + frogEndAngle.ToString("0.000", CultureInfo.InvariantCulture) + " F=P373" + "\r\n";
            fileHandle.Write();
        }

        /// <summary>
        /// 矩管继承跳转--跳帧角度小于90度的情况
        /// </summary>
        public void RectFrogJumpLess90Degree()
        {
            int lineNum = 0;

            // The midpoint is the plain average of start and end. For example, X 0 to 200 with
            // angles 10 to 50 gives X 100 and A 30. The averaging is reached only when the angle
            // change is below 90, so the midpoint angle lies between the two.
            double jumpMidPointX = (startPoint.X + endPoint.X) / 2;
            double jumpMidPointY = (startPoint.Y + endPoint.Y) / 2;
            double jumpMidPointZ = (startPoint.Z + endPoint.Z) / 2;
            double jumpMidAngle = (frogStartAngle + frogEndAngle) / 2;

            //以空走速度行走到跳转的起始点（X Y Z轴到达指定点，A轴不能运动到终点角度）
            lineNum = inputNCLineNum + (lineNumIndex + 1) * 10;
            lineNumIndex += 1;
            // Five lines are emitted in fixed order: feed, jump parameters, midpoint, end point,
            // then G1.
            fileHandle.content = "N" + lineNum.ToString() + " G01 F36000" + "\r\n";
            fileHandle.Write();

            /**************加跳帧参数*************************/
            lineNum = inputNCLineNum + (lineNumIndex + 1) * 10;
            lineNumIndex += 1;
            fileHandle.content = "N" + lineNum.ToString() + " G05 X1Y1Z1T1A1M70" + "\r\n";
            fileHandle.Write();

            //快速跳转到跳转的中间点
            lineNum = inputNCLineNum + (lineNumIndex + 1) * 10;
            lineNumIndex += 1;
            fileHandle.content = "N" + lineNum.ToString() + " G6 X" + jumpMidPointX.ToString("0.000", CultureInfo.InvariantCulture) + " Y" + jumpMidPointY.ToString("0.000", CultureInfo.InvariantCulture) + " Z" + jumpMidPointZ.ToString("0.000", CultureInfo.InvariantCulture) + " A" + jumpMidAngle.ToString("0.000", CultureInfo.InvariantCulture) + "\r\n";
            fileHandle.Write();

            //快速跳转到跳转的终点
            lineNum = inputNCLineNum + (lineNumIndex + 1) * 10;
            lineNumIndex += 1;
            // Unlike the other two rectangular-tube methods, this one moves X, Y, Z and A together
            // to the end point.
            fileHandle.content = "N" + lineNum.ToString() + " G6 X" + endPoint.X.ToString("0.000", CultureInfo.InvariantCulture) + " Y" + endPoint.Y.ToString("0.000", CultureInfo.InvariantCulture) + " Z" + endPoint.Z.ToString("0.000", CultureInfo.InvariantCulture) + " A" + frogEndAngle.ToString("0.000", CultureInfo.InvariantCulture) + "\r\n";
            fileHandle.Write();

            //恢复切割速度
            lineNum = inputNCLineNum + (lineNumIndex + 1) * 10;
            lineNumIndex += 1;
            fileHandle.content = "N" + lineNum.ToString() + " G1" + "\r\n";
            fileHandle.Write();
        }

        public void RectFrogJumpEqual0Degree()
        {
            int lineNum = 0;

            //再跳转到跳帧的最终角度，跳帧旋转只允许有角度跳转
            lineNum = inputNCLineNum + (lineNumIndex + 1) * 10;
            lineNumIndex += 1;
            // The angle line is written before the X/Y line, so rotation finishes before the table
            // moves.
            fileHandle.content = "N" + lineNum.ToString() + " G1 A" + frogEndAngle.ToString("0.000", CultureInfo.InvariantCulture) + " F=P373" + "\r\n";
            fileHandle.Write();

            lineNum = inputNCLineNum + (lineNumIndex + 1) * 10;
            lineNumIndex += 1;
            fileHandle.content = "N" + lineNum.ToString() + " G0 X" + endPoint.X.ToString("0.000", CultureInfo.InvariantCulture) + " Y" + endPoint.Y.ToString("0.000", CultureInfo.InvariantCulture) + "\r\n";
            fileHandle.Write();

        }

        public int partType { get => _partType; set => _partType = value; }
        public HSMathVector3D startPoint { get => _startPoint; set => _startPoint = value; }
        public HSMathVector3D endPoint { get => _endPoint; set => _endPoint = value; }
        public double frogStartAngle { get => _frogStartAngle; set => _frogStartAngle = value; }
        public double frogEndAngle { get => _frogEndAngle; set => _frogEndAngle = value; }
        public int inputNCLineNum { get => _inputNCLineNum; set => _inputNCLineNum = value; }
        public int lineNumIndex { get => _lineNumIndex; set => _lineNumIndex = value; }
        public double rectTubeHeight { get => _rectTubeHeight; set => _rectTubeHeight = value; }
        public double rectTubeWidth { get => _rectTubeWidth; set => _rectTubeWidth = value; }
        public double tubeDiameter { get => _tubeDiameter; set => _tubeDiameter = value; }
        public bool isFlyCutOn { get => _isFlyCutOn; set => _isFlyCutOn = value; }
        public CFileHandle fileHandle { get => _fileHandle; set => _fileHandle = value; }
    }
}
