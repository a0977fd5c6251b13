/*
 * Converts a flat list of NCI records, each an id plus a whitespace-separated value string, into a
 * line-numbered NC program written through a CFileHandle. parse_nci_loop splits the records into
 * contours, each opened by an id "21" record, and gathers profile type, tube size, ASM mode and
 * support mode into a FILE_HEAD_INFO. get_all_loop_properties and get_all_loop_line_arc_nc_codes
 * then turn each contour into a LOOP_PROPERTY and a Frog_Jump_Node. Those results, plus headList
 * and tailList (which read_ncCfgFile can produce), must be supplied through the constructor or
 * properties before parse_nc_file walks the records again and emits the program. Both per-contour
 * lists are indexed by contour number minus one. Every write_* helper numbers its lines as lineNum
 * + (lineNumIndex + 1) * 10 and hands the updated lineNumIndex back to its caller.
 */
using BelvoLio.FileHandle;
using BelvoLio.HSCustomClass;
using BelvoLio.MathHanle;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;

namespace BelvoLio.NCHandle
{
    /// <summary>
    /// An instance carries one program's state: the records, the per-contour lists built from them,
    /// the header settings and the open output. parse_nc_file also changes entries of
    /// list_loop_property in place (partIndex and prePartSequenceID), so a second run over the same
    /// instance starts from those changed values.
    /// </summary>
    internal class NCI_File_Handle
    {
        /// <summary>
        /// Lines written verbatim before the program body; the last one must start with an N
        /// number, because that number seeds all later numbering.
        /// </summary>
        private List<string> _headList;
        /// <summary>
        /// Lines appended after the body, each given a fresh N number by write_nc_file_tail.
        /// </summary>
        private List<string> _tailList;
        /// <summary>
        /// Source records in file order; the id of each record decides which value fields are read
        /// and what is written.
        /// </summary>
        private List<NCI_Node> _nCI_Content;
        /// <summary>
        /// One entry per contour in contour order, so entry k describes contour k + 1; several
        /// helpers read it by contourIndex - 1.
        /// </summary>
        private List<LOOP_PROPERTY> _list_loop_property;
        /// <summary>
        /// Created once in the constructor and reused for every jump between contours, with its
        /// inputs reassigned before each FrogJumpMove call.
        /// </summary>
        private FrogJumpHandle _frogJumpHandle;
        /// <summary>
        /// Start and end point and chuck angle of each contour, indexed the same way as the loop
        /// property list.
        /// </summary>
        private List<Frog_Jump_Node> _list_frog_jump_nodes;
        /// <summary>
        /// Tube size, profile type, ASM flag and support mode as gathered by parse_nci_loop; the
        /// write_* helpers branch on these values.
        /// </summary>
        private FILE_HEAD_INFO _file_head_info;
        /// <summary>
        /// Output target: each write_* helper sets content to one complete CRLF-terminated line and
        /// then calls Write.
        /// </summary>
        private CFileHandle _fileHandle;
        public List<NCI_Node> nCI_Content
        {
            get
            {
                return _nCI_Content;
            }
            set
            {
                _nCI_Content = value;
            }
        }
        public List<string> headList
        {
            get
            {
                return _headList;
            }
            set
            {
                _headList = value;
            }
        }
        public List<string> tailList
        {
            get
            {
                return _tailList;
            }
            set
            {
                _tailList = value;
            }
        }
        public CFileHandle fileHandle
        {
            get
            {
                return _fileHandle;
            }
            set
            {
                _fileHandle = value;
            }
        }
        public List<LOOP_PROPERTY> list_loop_property
        {
            get
            {
                return _list_loop_property;
            }
            set
            {
                _list_loop_property = value;
            }
        }
        public List<Frog_Jump_Node> list_frog_jump_nodes
        {
            get
            {
                return _list_frog_jump_nodes;
            }
            set
            {
                _list_frog_jump_nodes = value;
            }
        }
        public FILE_HEAD_INFO file_head_info
        {
            get
            {
                return _file_head_info;
            }
            set
            {
                _file_head_info = value;
            }
        }
        /// <summary>
        /// headList and tailList are not set here and must be assigned through their properties
        /// before parse_nc_file, which reads both.
        /// </summary>
        public NCI_File_Handle(List<NCI_Node> nCI_Content, List<LOOP_PROPERTY> list_loop_property, List<Frog_Jump_Node> list_frog_jump_nodes, FILE_HEAD_INFO file_head_info, CFileHandle fileHandle)
        {
            _nCI_Content = nCI_Content;
            _list_loop_property = list_loop_property;
            _file_head_info = file_head_info;
            _frogJumpHandle = new FrogJumpHandle();
            _list_frog_jump_nodes = list_frog_jump_nodes;
            _fileHandle = fileHandle;
        }

        /// <summary>
        /// First pass over the records: groups them into contours and returns them in order with
        /// 1-based contourIndex values, while header values are passed out separately through
        /// fILE_HEAD_INFO rather than stored on the instance.
        /// </summary>
        public List<NCI_Loop_Node> parse_nci_loop(out FILE_HEAD_INFO fILE_HEAD_INFO)
        {
            // The returned header starts zeroed, so a value with no matching record stays 0 or
            // false.
            fILE_HEAD_INFO = new FILE_HEAD_INFO(0, 0, 0, false, 0, 0);
            List<NCI_Loop_Node> listLoopNCInfos = new List<NCI_Loop_Node>();
            List<NCI_Node> listLoopNCInfo = new List<NCI_Node>();
            int curloopIndex = 0;
            // Turns true at the first contour start and never back, so records before any "21" are
            // never placed in a loop.
            bool break_continue = false;
            // True right after a "21" record; it is cleared only by records that are not one of
            // the four header kinds.
            bool break_equal = false;

            double tubeDiameter = 0;
            double tubeWidth = 0;
            double tubeHeight = 0;
            bool isASMMode = false;
            int partProfileType = 0;
            int useSupport = 0;

            // Counts the same "21" records that curloopIndex counts below, so the final check
            // effectively asks only whether the last loop has any records.
            int totalLoopNum = get_total_loop_num();
            for (int i = 0; i < nCI_Content.Count; i++)
            {
                // Runs of whitespace become one space before splitting, so srcs[k] is the k-th
                // field; a value that starts with whitespace yields an empty srcs[0].
                List<string> srcs = new List<string>(new Regex(@"[\s]+").Replace(nCI_Content[i].value, " ").Split(' '));
                // A "21" record closes the contour being collected and opens a new one that begins
                // with this record. Example: ids 21, 11, 11, 21, 12 give loop 1 = [21, 11, 11]
                // with contourIndex 1 here, and loop 2 = [21, 12] with contourIndex 2 after the
                // loop.
                if (nCI_Content[i].id == "21")
                {
                    break_equal = true;
                    break_continue = true;
                    curloopIndex++;
                    if (listLoopNCInfo.Count != 0)
                    {
                        NCI_Loop_Node listInfo = new NCI_Loop_Node(0, listLoopNCInfo);
                        // The contour just closed is number curloopIndex - 1 because curloopIndex
                        // was already advanced for the new one.
                        listInfo.contourIndex = curloopIndex - 1;
                        listLoopNCInfos.Add(listInfo);
                    }
                    listLoopNCInfo = new List<NCI_Node>();
                    listLoopNCInfo.Add(nCI_Content[i]);
                }
                else if (nCI_Content[i].id == "999")
                {
                    // Only the exact, case-sensitive text "true" in field 4 turns ASM mode on; a
                    // later 999 record overrides an earlier one.
                    if (srcs[4] == "true")
                    {
                        isASMMode = true;
                    }
                    else
                    {
                        isASMMode = false;
                    }
                }
                else if (nCI_Content[i].id == "1060")
                {
                    // Field 0 holds the profile type as an integer; non-numeric text throws
                    // FormatException.
                    partProfileType = Convert.ToInt32(srcs[0]);
                    if (partProfileType == 3)
                    {
                        partProfileType = 2; //partType of round profile in nci is 3, in INI is 2
                    }
                }
                else if (nCI_Content[i].id == "17")
                {
                    // Width and height are fields 1 and 2, parsed with the invariant culture so a
                    // dot is always the decimal separator.
                    tubeWidth = Convert.ToDouble(srcs[1], CultureInfo.InvariantCulture);
                    tubeHeight = Convert.ToDouble(srcs[2], CultureInfo.InvariantCulture);
                    // Half the cross-section diagonal plus 10: width 30 and height 40 give 50 / 2
                    // + 10 = 35.
                    tubeDiameter = Math.Sqrt(tubeHeight * tubeHeight + tubeWidth * tubeWidth) / 2 + 10.0; //get tubediameter from tubewidth and heigth
                }
                else if (nCI_Content[i].id == "2020")
                {
                    // Support mode; write_headdownZ_section, write_headupZ_section and
                    // write_record_position_section each branch on 2, 3 or any other value.
                    useSupport = Convert.ToInt32(srcs[0]);
                }
                else
                {
                    // Because only this branch clears break_equal, a header record right after a
                    // "21" is left out of the loop, while one that follows an ordinary record is
                    // added to it.
                    break_equal = false;
                }
                // The "21" record was already added when its loop was opened, and break_equal
                // keeps it from being added a second time.
                if (break_continue && !break_equal)
                {
                    listLoopNCInfo.Add(nCI_Content[i]);
                }
            }

            // The last contour has no following "21" to close it, so it is added here with the
            // final curloopIndex.
            if (curloopIndex == totalLoopNum && listLoopNCInfo.Count != 0)
            {
                NCI_Loop_Node listInfos = new NCI_Loop_Node(0, listLoopNCInfo);
                listInfos.contourIndex = curloopIndex;
                listLoopNCInfos.Add(listInfos);
            }

            // Each header value comes from the last record of its kind anywhere in the file, not
            // from a particular contour.
            fILE_HEAD_INFO.isASMMode = isASMMode;
            fILE_HEAD_INFO.partProfileType = partProfileType;
            fILE_HEAD_INFO.tubeDiameter = tubeDiameter;
            fILE_HEAD_INFO.tubeWidth = tubeWidth;
            fILE_HEAD_INFO.tubeHeight = tubeHeight;
            fILE_HEAD_INFO.useSupport = useSupport;
            return listLoopNCInfos;
        }

        /// <summary>
        /// Produces one LOOP_PROPERTY per loop in the same order, which keeps list position k tied
        /// to contour k + 1 for parse_nc_file and the write_* helpers.
        /// </summary>
        public List<LOOP_PROPERTY> get_all_loop_properties(List<NCI_Loop_Node> nCI_Loop_Nodes)
        {
            List<LOOP_PROPERTY> list_loop_property = new List<LOOP_PROPERTY>();

            for(int i = 0; i < nCI_Loop_Nodes.Count; i++)
            {
                LOOP_PROPERTY loop_property = parse_loop_info(nCI_Loop_Nodes[i]);

                list_loop_property.Add(loop_property);
            }

            return list_loop_property;
        }

        /// <summary>
        /// Each node holds the first and last cutting point of one contour in the rotated frame.
        /// parse_nc_file feeds these into the jump between consecutive contours, and
        /// write_headdownZ_section and write_flameon_nopierce_section read the start point.
        /// </summary>
        public List<Frog_Jump_Node> get_all_loop_line_arc_nc_codes(List<NCI_Loop_Node> nCI_Loop_Nodes)
        {
            List<Frog_Jump_Node> frog_Jump_Nodes = new List<Frog_Jump_Node>();
            for (int i = 0; i < nCI_Loop_Nodes.Count; i++)
            {
                // List position i matches contour index i + 1, which parse_nc_file relies on.
                Frog_Jump_Node frog_Jump_Node = parse_loop_line_arc_nc_code(nCI_Loop_Nodes[i]);

                frog_Jump_Nodes.Add(frog_Jump_Node);
            }

            return frog_Jump_Nodes;
        }

        /// <summary>
        /// Second pass over all records that writes the whole program: head lines, then per record
        /// id a contour-change block (21), rapid move (10), line (11), arc (12) or mode flag
        /// (1020), then a closing flame-off block, the tail, and the close. lineNumIndex is the
        /// running slot count; most helpers return the slot of the last line they wrote, and the
        /// caller increments before the next line.
        /// </summary>
        public void parse_nc_file()
        {
            // Bit set filled by 1020 records and cleared only after a lead-in/lead-out block has
            // been written for an 11 record.
            short state = 0;
            int lineNum = 0;
            int iLineNum = 0;
            int lineNumIndex = 0;
            string nc_contents = "";
            string x;
            string y;
            string z;
            string a = "";

            string curX = "";
            string curY = "";
            string curZ = "";
            int cutLoopIndex = 0;
            // Counts contours within the current part; it is printed in the CONTOUR comment line.
            int totalCutLoopIndex=0;
            HSMathVector3D point1 = new HSMathVector3D();
            HSMathVector3D point2 = new HSMathVector3D();

            bool isNoPierce = false;
            bool isFirstCutLoop = false;
            bool isLastCutLoop = false;

            // Sets lineNum from the last head line, e.g. "N100 G90" gives 100, so the first body
            // line is N110.
            write_nc_file_head(out lineNum);

            for (int i = 0; i < nCI_Content.Count; i++)
            {
                List<string> srcs = new List<string>(new Regex(@"[\s]+").Replace(nCI_Content[i].value, " ").Split(' '));

                // Fields 23, 25 and 26 of a "21" record are its no-pierce, first-cut and last-cut
                // flags, each true only when equal to 1.
                if (nCI_Content[i].id == "21")
                {
                    cutLoopIndex++;
                    if (Convert.ToInt32(srcs[23]) == 1)
                    {
                        isNoPierce = true;
                    }
                    else
                    {
                        isNoPierce = false;
                    }
                    if (Convert.ToInt32(srcs[25]) == 1) //isFirstCut == 1
                    {
                        isFirstCutLoop = true;
                        // Example: contours flagged first, none, none, first get CONTOUR numbers
                        // 1, 2, 3 and then 1 again.
                        totalCutLoopIndex = 1;
                    }
                    else
                    {
                        isFirstCutLoop = false;
                        totalCutLoopIndex++;
                    }
                    if (Convert.ToInt32(srcs[26]) == 1) //isLastCut==1
                    {
                        isLastCutLoop = true;
                    }
                    else
                    {
                        isLastCutLoop = false;
                    }
                    iLineNum = lineNum + (lineNumIndex + 1) * 10;
                    // A contour that begins a part (first cut but not also last cut) gets a
                    // start-of-part block. Every other contour first closes the previous cut here,
                    // using its own flags and index, and then gets a CONTOUR comment line.
                    if (isFirstCutLoop && !isLastCutLoop)
                    {
                        // A missing or non-positive part index is raised to 1; the change stays in
                        // list_loop_property, so the start-of-part block and the rapid-move check
                        // that follow both see part 1.
                        if (list_loop_property[cutLoopIndex - 1].partIndex <= 0)
                        {
                            list_loop_property[cutLoopIndex - 1].partIndex = 1;
                        }
                        lineNumIndex = write_startofpart_section(lineNum, lineNumIndex, cutLoopIndex);
                    }
                    else
                    {
                        lineNumIndex = write_flame_off_section(lineNum, lineNumIndex, isLastCutLoop, cutLoopIndex);
                        // The flame-off helper returns the slot of its last line, so one increment
                        // moves to the next free slot for the CONTOUR line.
                        lineNumIndex++;
                        iLineNum = lineNum + (lineNumIndex + 1) * 10;
                        nc_contents = "N" + iLineNum.ToString() + " (====== CONTOUR " + totalCutLoopIndex.ToString() +" ======)\r\n";
                        fileHandle.content = nc_contents;
                        fileHandle.Write();
                    }
                    // Moves past the last line written above; write_rapid_move_section, unlike
                    // most helpers, already returns the next free slot when it writes.
                    lineNumIndex++;
                    lineNumIndex = write_rapid_move_section(lineNum, lineNumIndex, cutLoopIndex);

                    // The first contour has no previous end point, so a jump is planned only from
                    // contour 2 on: from the previous contour's end point and angle to this
                    // contour's start point and angle.
                    if (cutLoopIndex > 1)
                    {
                        _frogJumpHandle.startPoint = list_frog_jump_nodes[cutLoopIndex - 1 - 1].curLoopEndPoint;
                        _frogJumpHandle.endPoint = list_frog_jump_nodes[cutLoopIndex - 1].curLoopStartPoint;
                        _frogJumpHandle.frogStartAngle = list_frog_jump_nodes[cutLoopIndex - 1 - 1].curLoopEndChuckAngle;
                        _frogJumpHandle.frogEndAngle = list_frog_jump_nodes[cutLoopIndex - 1].curLoopStartChuckAngle;
                        // The jump handle writes its own lines with these numbering inputs, and
                        // its advanced lineNumIndex is read back right after the call.
                        _frogJumpHandle.inputNCLineNum = lineNum;
                        _frogJumpHandle.lineNumIndex = lineNumIndex;
                        // Fly cut, profile type and tube diameter are taken from the contour being
                        // entered and from the file header.
                        _frogJumpHandle.isFlyCutOn = list_loop_property[cutLoopIndex - 1].isFlyCutOn;
                        _frogJumpHandle.partType = file_head_info.partProfileType;
                        _frogJumpHandle.tubeDiameter = file_head_info.tubeDiameter;
                        _frogJumpHandle.fileHandle = fileHandle;
                        _frogJumpHandle.FrogJumpMove();
                        lineNumIndex = _frogJumpHandle.lineNumIndex;

                    }

                    // No-pierce contours get the head-down, position-recording and coordinate
                    // sequence; the others get only position recording before G31.
                    if (isNoPierce)
                    {
                        lineNumIndex = write_flameon_nopierce_section(lineNum, lineNumIndex, cutLoopIndex, isFirstCutLoop, isLastCutLoop);
                    }
                    else
                    {
                        lineNumIndex = write_flameon_section(lineNum, lineNumIndex, isFirstCutLoop, isLastCutLoop, cutLoopIndex);
                    }
                    // Both flame-on helpers return the slot of their last line, so this moves to
                    // the next free slot for the contour's first move.
                    lineNumIndex++;
                }
                else if (nCI_Content[i].id == "11")
                {
                    // An 11 record holds X, Y, Z in fields 1 to 3 and the chuck angle in field 4.
                    // The point is rotated about X by that angle before formatting, while the A
                    // word is the unrotated angle.
                    point1 = coordinate_transform_for_X_axis(Convert.ToDouble(srcs[1], CultureInfo.InvariantCulture), Convert.ToDouble(srcs[2], CultureInfo.InvariantCulture), Convert.ToDouble(srcs[3], CultureInfo.InvariantCulture), Convert.ToDouble(srcs[4], CultureInfo.InvariantCulture));
                    x = parse_decimal_digit_num(point1.X);
                    y = parse_decimal_digit_num(point1.Y);
                    z = parse_decimal_digit_num(point1.Z);
                    a = parse_decimal_digit_num(srcs[4]);
                    // If a 1020 record set the B or C bit since the last lead block, this move is
                    // wrapped as a lead-in/lead-out block and the bits are cleared; an A bit alone
                    // does not trigger it.
                    if ((state & HSState.B) > 0 || (state & HSState.C) > 0)
                    {
                        lineNumIndex = write_nc_file_leadin_leadout(lineNum, lineNumIndex, x, y, z, a);
                        state = 0;
                    }
                    else
                    {
                        iLineNum = lineNum + (lineNumIndex + 1) * 10;
                        // Coordinates and angle are already three-decimal strings here, e.g. "N250
                        // G1 X10.000 Y3.000 Z-2.000 A90.000".
                        nc_contents = "N" + iLineNum.ToString() + " G1 X" + x + " Y" + y + " Z" + z + " A" + a + "\r\n";
                        fileHandle.content = nc_contents;
                        fileHandle.Write();
                    }
                    lineNumIndex++;
                }
                else if (nCI_Content[i].id == "10")
                {
                    // A 10 record is a rapid move whose X, Y, Z and angle start at field 0, one
                    // position earlier than in an 11 record.
                    point1 = coordinate_transform_for_X_axis(Convert.ToDouble(srcs[0], CultureInfo.InvariantCulture), Convert.ToDouble(srcs[1], CultureInfo.InvariantCulture), Convert.ToDouble(srcs[2], CultureInfo.InvariantCulture), Convert.ToDouble(srcs[3], CultureInfo.InvariantCulture));
                    x = parse_decimal_digit_num(point1.X);
                    y = parse_decimal_digit_num(point1.Y);
                    z = parse_decimal_digit_num(point1.Z);
                    a = parse_decimal_digit_num(srcs[3]);

                    iLineNum = lineNum + (lineNumIndex + 1) * 10;
                    nc_contents = "N" + iLineNum.ToString() + " G0 X" + x + " Y" + y + " Z" + z + " A" + a + "\r\n";
                    fileHandle.content = nc_contents;
                    fileHandle.Write();
                    lineNumIndex++;
                }
                else if (nCI_Content[i].id == "12")
                {
                    point1 = coordinate_transform_for_X_axis(Convert.ToDouble(srcs[1], CultureInfo.InvariantCulture), Convert.ToDouble(srcs[2], CultureInfo.InvariantCulture), Convert.ToDouble(srcs[3], CultureInfo.InvariantCulture), Convert.ToDouble(srcs[14], CultureInfo.InvariantCulture));
                    point2 = coordinate_transform_for_X_axis(Convert.ToDouble(srcs[4], CultureInfo.InvariantCulture), Convert.ToDouble(srcs[5], CultureInfo.InvariantCulture), Convert.ToDouble(srcs[6], CultureInfo.InvariantCulture), Convert.ToDouble(srcs[14], CultureInfo.InvariantCulture));
                    x = parse_decimal_digit_num(point1.X - point2.X);
                    y = parse_decimal_digit_num(point1.Y - point2.Y);
                    z = parse_decimal_digit_num(point1.Z - point2.Z);

                    a = parse_decimal_digit_num(srcs[13]);
                    curX = parse_decimal_digit_num(point2.X);
                    curY = parse_decimal_digit_num(point2.Y);
                    curZ = parse_decimal_digit_num(point2.Z);

                    iLineNum = lineNum + (lineNumIndex + 1) * 10;
                    // Field 10 selects the arc word: "3" writes G3 and "2" writes G2.
                    if (srcs[10] == "3")
                    {
                        nc_contents = "N" + iLineNum.ToString() + " G3 X" + curX + " Y" + curY + " I" + x + " J" + y + "\r\n";
                    }
                    else if (srcs[10] == "2")
                    {
                        nc_contents = "N" + iLineNum.ToString() + " G2 X" + curX + " Y" + curY + " I" + x + " J" + y + "\r\n";
                    }

                    fileHandle.content = nc_contents;
                    fileHandle.Write();
                    lineNumIndex++;
                }
                else if (nCI_Content[i].id == "1020")
                {
                    // Field 0 of a 1020 record picks the bit: 0 sets A, 1 sets B, 2 sets C. Bits
                    // accumulate until the next lead block clears them, and other values are
                    // ignored.
                    switch (Convert.ToInt32(srcs[0]))
                    {
                        case 0: state |= HSState.A; break;
                        case 1: state |= HSState.B; break;
                        case 2: state |= HSState.C; break;
                        default:
                            break;
                    }
                }
            }

            // No further "21" record will close the final contour, so its flame-off block is
            // written here with the last contour's flags and index.
            lineNumIndex = write_flame_off_section(lineNum, lineNumIndex, isLastCutLoop, cutLoopIndex);
            lineNumIndex++;

            // The tail starts one slot after the last body line, and write_nc_file_tail counts up
            // from there in steps of 10.
            iLineNum = lineNum + (lineNumIndex + 1) * 10;
            write_nc_file_tail(iLineNum);
            close_text_file();
        }

        public void close_text_file()
        {
            fileHandle.CloseTextFile();
        }

        /// <summary>
        /// Number of contours, counted as "21" records in nCI_Content; an empty list gives 0.
        /// </summary>
        public int get_total_loop_num()
        {
            int total_num = 0;

            for (int i = 0; i < nCI_Content.Count; i++)
            {
                if (nCI_Content[i].id == "21")
                {
                    total_num++;
                }
            }
            return total_num;
        }
        /// <summary>
        /// Parse the loop property in nci file
        /// </summary>
        /// <param name="nci_single_loop_info"> nci single loop info </param>
        public LOOP_PROPERTY parse_loop_info(NCI_Loop_Node nci_single_loop_info)
        {
            // Fields not assigned below, such as prePartSequenceID, keep the values this
            // constructor gives them until write_startofpart_section updates them.
            LOOP_PROPERTY loop_property = new LOOP_PROPERTY(false, false, false, false, 0, 0, 0, -9999, 0, 0);
            bool isFlyCutOn = false;
            bool isNoPierce = false;
            bool isCommonLineCut = false;
            bool isLoopAdjacentToCommonLineCut = false;
            double iUnloadDelay = 0;
            int activePartLoopID = 0;
            double curPartLength = 0;
            int partIndex = 0;
            for (int i = 0; i < nci_single_loop_info.nCI_Nodes.Count; i++)
            {
                List<string> srcs = new List<string>(new Regex(@"[\s]+").Replace(nci_single_loop_info.nCI_Nodes[i].value, " ").Split(' '));
                // All flags come from the contour's "21" record: fields 21, 22 and 23 are true for
                // any non-zero value.
                if (nci_single_loop_info.nCI_Nodes[i].id == "21")
                {
                    if (Convert.ToInt32(srcs[21]) == 0)
                    {
                        isCommonLineCut = false;
                    }
                    else
                    {
                        isCommonLineCut = true;
                    }

                    if (Convert.ToInt32(srcs[22]) == 0)
                    {
                        isLoopAdjacentToCommonLineCut = false;
                    }
                    else
                    {
                        isLoopAdjacentToCommonLineCut = true;
                    }

                    if (Convert.ToInt32(srcs[23]) == 0)
                    {
                        isNoPierce = false;
                    }
                    else
                    {
                        isNoPierce = true;
                    }

                    // Field 85 turns fly cut on for 1 and off for 2; any other value leaves it as
                    // it was, which is false unless set earlier in the same loop.
                    if (Convert.ToInt32(srcs[85]) == 1)
                    {
                        isFlyCutOn = true;
                    }
                    else if (Convert.ToInt32(srcs[85]) == 2)
                    {
                        isFlyCutOn = false;
                    }

                    activePartLoopID = Convert.ToInt32(srcs[83]);
                    // Field 77 is rounded to three decimals, e.g. 1.23456 becomes 1.235;
                    // write_startofpart_section prints it after G04 F in ASM mode.
                    iUnloadDelay = Math.Round(Convert.ToDouble(srcs[77], CultureInfo.InvariantCulture), 3);
                }
                else if (nci_single_loop_info.nCI_Nodes[i].id == "22")
                {
                    // A "22" record supplies part length (field 0) and part index (field 1); with
                    // several, the last one wins, and with none both stay 0.
                    curPartLength = Convert.ToDouble(srcs[0], CultureInfo.InvariantCulture);
                    partIndex = Convert.ToInt32(srcs[1]);
                }
            }

            // contourIndex is the 1-based value assigned by parse_nci_loop.
            loop_property.curloopIndex = nci_single_loop_info.contourIndex;
            loop_property.isFlyCutOn = isFlyCutOn;
            loop_property.isNoPierce = isNoPierce;
            loop_property.isCommonLineCut = isCommonLineCut;
            loop_property.isLoopAdjacentToCommonLineCut = isLoopAdjacentToCommonLineCut;
            loop_property.curPartLength = curPartLength;
            loop_property.partIndex = partIndex;
            loop_property.activePartLoopID = activePartLoopID;
            loop_property.iUnloadDelay = iUnloadDelay;
            return loop_property;
        }

        /// <summary>
        /// Get the start node and end point
        /// </summary>
        /// <param name="nci_single_loop_info"></param>
        public Frog_Jump_Node parse_loop_line_arc_nc_code(NCI_Loop_Node nci_single_loop_info)
        {
            // Only 11 (line) and 12 (arc) records count as cutting moves: the first gives the
            // start and the last gives the end, in the same rotated frame that parse_nc_file
            // writes.
            HSMathVector3D junkPoint = new HSMathVector3D(0, 0, 0);
            Frog_Jump_Node frog_Jump_Node = new Frog_Jump_Node(junkPoint, 0, junkPoint, 0,0);
            List<NCI_Node> child_Nci = new List<NCI_Node>();
            HSMathVector3D startPoint = new HSMathVector3D(0, 0, 0);
            HSMathVector3D endPoint = new HSMathVector3D(0, 0, 0);
            double startChuckAngle = 0, endChuckAngle = 0;

            for (int i = 0; i < nci_single_loop_info.nCI_Nodes.Count; i++)
            {
                if (nci_single_loop_info.nCI_Nodes[i].id == "11")
                {
                    child_Nci.Add(nci_single_loop_info.nCI_Nodes[i]);
                }
                if (nci_single_loop_info.nCI_Nodes[i].id == "12")
                {
                    child_Nci.Add(nci_single_loop_info.nCI_Nodes[i]);
                }
            }
            // With a single move, start and end are the same point and the same angle.
            if (child_Nci.Count == 1)
            {
                List<string> srcs = new List<string>(new Regex(@"[\s]+").Replace(child_Nci[0].value, " ").Split(' '));

                if (child_Nci[0].id == "11")
                {
                    // For an 11 record the point is fields 1 to 3 and the angle is field 4, the
                    // same fields parse_nc_file uses.
                    startPoint = coordinate_transform_for_X_axis(Convert.ToDouble(srcs[1], CultureInfo.InvariantCulture), Convert.ToDouble(srcs[2], CultureInfo.InvariantCulture), Convert.ToDouble(srcs[3], CultureInfo.InvariantCulture), Convert.ToDouble(srcs[4], CultureInfo.InvariantCulture));
                    startChuckAngle = double.Parse(srcs[4], CultureInfo.InvariantCulture);
                    endChuckAngle = startChuckAngle;
                    endPoint = startPoint;
                }
                else if (child_Nci[0].id == "12")
                {
                    coordinate_transform_for_X_axis(Convert.ToDouble(srcs[1], CultureInfo.InvariantCulture), Convert.ToDouble(srcs[2], CultureInfo.InvariantCulture), Convert.ToDouble(srcs[3], CultureInfo.InvariantCulture), Convert.ToDouble(srcs[14], CultureInfo.InvariantCulture));
                    // For a 12 record the contour point is the second point (fields 4 to 6), the
                    // same one parse_nc_file writes as the arc's X and Y target, and the angle is
                    // field 14.
                    startPoint = coordinate_transform_for_X_axis(Convert.ToDouble(srcs[4], CultureInfo.InvariantCulture), Convert.ToDouble(srcs[5], CultureInfo.InvariantCulture), Convert.ToDouble(srcs[6], CultureInfo.InvariantCulture), Convert.ToDouble(srcs[14], CultureInfo.InvariantCulture));
                    startChuckAngle = double.Parse(srcs[14], CultureInfo.InvariantCulture);
                    endChuckAngle = startChuckAngle;
                    endPoint = startPoint;
                }
            }
            else if (child_Nci.Count > 1)
            {
                List<string> srcs = new List<string>(new Regex(@"[\s]+").Replace(child_Nci[0].value, " ").Split(' '));
                if (child_Nci[0].id == "11")
                {
                    startPoint = coordinate_transform_for_X_axis(Convert.ToDouble(srcs[1], CultureInfo.InvariantCulture), Convert.ToDouble(srcs[2], CultureInfo.InvariantCulture), Convert.ToDouble(srcs[3], CultureInfo.InvariantCulture), Convert.ToDouble(srcs[4], CultureInfo.InvariantCulture));
                    startChuckAngle = double.Parse(srcs[4], CultureInfo.InvariantCulture);
                }
                else if (child_Nci[0].id == "12")
                {
                    coordinate_transform_for_X_axis(Convert.ToDouble(srcs[1], CultureInfo.InvariantCulture), Convert.ToDouble(srcs[2], CultureInfo.InvariantCulture), Convert.ToDouble(srcs[3], CultureInfo.InvariantCulture), Convert.ToDouble(srcs[14], CultureInfo.InvariantCulture));
                    startPoint = coordinate_transform_for_X_axis(Convert.ToDouble(srcs[4], CultureInfo.InvariantCulture), Convert.ToDouble(srcs[5], CultureInfo.InvariantCulture), Convert.ToDouble(srcs[6], CultureInfo.InvariantCulture), Convert.ToDouble(srcs[14], CultureInfo.InvariantCulture));
                    startChuckAngle = double.Parse(srcs[14], CultureInfo.InvariantCulture);
                }
                srcs = new List<string>(new Regex(@"[\s]+").Replace(child_Nci[child_Nci.Count - 1].value, " ").Split(' '));

                // The end is taken from the last cutting move, which may be a line or an arc,
                // using the same field layout as for the start.
                if (child_Nci[child_Nci.Count - 1].id == "11")
                {
                    endPoint = coordinate_transform_for_X_axis(Convert.ToDouble(srcs[1], CultureInfo.InvariantCulture), Convert.ToDouble(srcs[2], CultureInfo.InvariantCulture), Convert.ToDouble(srcs[3], CultureInfo.InvariantCulture), Convert.ToDouble(srcs[4], CultureInfo.InvariantCulture));
                    endChuckAngle = double.Parse(srcs[4], CultureInfo.InvariantCulture);
                }
                else if (child_Nci[child_Nci.Count - 1].id == "12")
                {
                    coordinate_transform_for_X_axis(Convert.ToDouble(srcs[1], CultureInfo.InvariantCulture), Convert.ToDouble(srcs[2], CultureInfo.InvariantCulture), Convert.ToDouble(srcs[3], CultureInfo.InvariantCulture), Convert.ToDouble(srcs[14], CultureInfo.InvariantCulture));
                    endPoint = coordinate_transform_for_X_axis(Convert.ToDouble(srcs[4], CultureInfo.InvariantCulture), Convert.ToDouble(srcs[5], CultureInfo.InvariantCulture), Convert.ToDouble(srcs[6], CultureInfo.InvariantCulture), Convert.ToDouble(srcs[14], CultureInfo.InvariantCulture));
                    endChuckAngle = double.Parse(srcs[14], CultureInfo.InvariantCulture);
                }
            }
            // A contour with no 11 or 12 record keeps the origin and angle 0 at both ends.
            frog_Jump_Node.curLoopStartPoint = startPoint;
            frog_Jump_Node.curLoopStartChuckAngle = startChuckAngle;
            frog_Jump_Node.curLoopEndPoint = endPoint;
            frog_Jump_Node.curLoopEndChuckAngle = endChuckAngle;
            frog_Jump_Node.loopIndex = nci_single_loop_info.contourIndex;
            return frog_Jump_Node;
        }

        /// <summary>
        /// Writes each head line unchanged with CRLF. The last line's number becomes lineNum, so it
        /// must be a letter, digits and a space; an empty headList makes the index -1 and the
        /// lookup throws.
        /// </summary>
        public void write_nc_file_head(out int lineNum)
        {
            lineNum = 0;
            for (int i = 0; i < headList.Count; i++)
            {
                fileHandle.content = headList[i] + "\r\n";
                fileHandle.Write();
            }
            lineNum = get_nc_lineNum(headList[headList.Count - 1]);
        }

        /// <summary>
        /// Takes the text from the second character through the first space; Convert.ToInt32
        /// accepts the trailing space, so "N100 G90" gives 100. A line with no space makes
        /// Substring throw, and a null or empty line gives 0.
        /// </summary>
        public int get_nc_lineNum(string lineStr)
        {
            int nc_lineNum = 0;
            if (!string.IsNullOrEmpty(lineStr))
            {
                nc_lineNum = Convert.ToInt32(lineStr.Substring(1, lineStr.IndexOf(" ")));
            }
            return nc_lineNum;
        }

        /// <summary>
        /// Writes the part header only when the part index differs from the one recorded for this
        /// contour and the contour takes no part in a common-line cut. Returns the slot of its last
        /// line, or the unchanged index when nothing is written.
        /// </summary>
        public int write_startofpart_section(int lineNum, int lineNumIndex, int contourIndex)
        {
            int iLineNum = 0;
            string nc_contents = "";
            if (list_loop_property[contourIndex - 1].partIndex != list_loop_property[contourIndex - 1].prePartSequenceID &&
                !list_loop_property[contourIndex - 1].isCommonLineCut &&
                !list_loop_property[contourIndex - 1].isLoopAdjacentToCommonLineCut)
            {
          
                // ASM mode labels the part with its own index; otherwise the label and S word are
                // always 1.
                if (file_head_info.isASMMode)
                {

                    // The dwell is written only from part 2 on and only for a positive delay, e.g.
                    // delay 1.5 on part 2 gives "G04 F1.5".
                    if (list_loop_property[contourIndex - 1].iUnloadDelay > 0 && list_loop_property[contourIndex - 1].partIndex > 1)
                    {
                        iLineNum = lineNum + (lineNumIndex + 1) * 10;
                        nc_contents = "N" + iLineNum.ToString() + " G04 F" + list_loop_property[contourIndex - 1].iUnloadDelay.ToString(CultureInfo.InvariantCulture) + "\r\n";
                        fileHandle.content = nc_contents;
                        fileHandle.Write();
                        lineNumIndex++;
                    }

                    iLineNum = lineNum + (lineNumIndex + 1) * 10;
                    nc_contents = "N" + iLineNum.ToString() + " (============Assemble Part A" + list_loop_property[contourIndex - 1].partIndex.ToString() + " ============)\r\n";
                    fileHandle.content = nc_contents;
                    fileHandle.Write();
                    lineNumIndex++;

                    iLineNum = lineNum + (lineNumIndex + 1) * 10;
                    nc_contents = "N" + iLineNum.ToString() + " S" + list_loop_property[contourIndex - 1].partIndex.ToString() + "\r\n";
                    fileHandle.content = nc_contents;
                    fileHandle.Write();
                    lineNumIndex++;

                }
                else
                {
                    iLineNum = lineNum + (lineNumIndex + 1) * 10;
                    nc_contents = "N" + iLineNum.ToString() + " (====== Part 1======)\r\n";
                    fileHandle.content = nc_contents;
                    fileHandle.Write();
                    lineNumIndex++;

                    iLineNum = lineNum + (lineNumIndex + 1) * 10;
                    nc_contents = "N" + iLineNum.ToString() + " S1\r\n";
                    fileHandle.content = nc_contents;
                    fileHandle.Write();
                    lineNumIndex++;
                }

                iLineNum = lineNum + (lineNumIndex + 1) * 10;
                // Part length is printed with three decimals, e.g. 1200 becomes "P058=1200.000".
                string partLength = parse_decimal_digit_num(list_loop_property[contourIndex - 1].curPartLength);
                nc_contents = "N" + iLineNum.ToString() + " P058=" + partLength + "\r\n";
                fileHandle.content = nc_contents;
                fileHandle.Write();
                
                // Recording the part index here stops a second start-of-part block for the same
                // contour entry if this method is reached again with it.
                list_loop_property[contourIndex - 1].prePartSequenceID = list_loop_property[contourIndex - 1].partIndex;
            }

            return lineNumIndex;
        }

        /// <summary>
        /// Writes four fixed closing lines and returns the slot of the last one, in the same
        /// numbering as the other helpers.
        /// </summary>
        public int write_endoffile_section(int lineNum, int lineNumIndex)
        {
            int iLineNum = 0;
            string nc_contents = "";

            iLineNum = lineNum + (lineNumIndex + 1) * 10;
            nc_contents = "N" + iLineNum.ToString() + " G248\r\n";
            fileHandle.content = nc_contents;
            fileHandle.Write();
            lineNumIndex++;

            iLineNum = lineNum + (lineNumIndex + 1) * 10;
            nc_contents = "N" + iLineNum.ToString() + " G01 A0 F=P373\r\n";
            fileHandle.content = nc_contents;
            fileHandle.Write();
            lineNumIndex++;

            iLineNum = lineNum + (lineNumIndex + 1) * 10;
            nc_contents = "N" + iLineNum.ToString() + " Q999983\r\n";
            fileHandle.content = nc_contents;
            fileHandle.Write();
            lineNumIndex++;

            iLineNum = lineNum + (lineNumIndex + 1) * 10;
            nc_contents = "N" + iLineNum.ToString() + " M30\r\n";
            fileHandle.content = nc_contents;
            fileHandle.Write();
            return lineNumIndex;
        }

        /// <summary>
        /// Writes the block that ends a cut. On a last-cut contour it ends with a head raise and a
        /// "|" line; otherwise it ends with G30 and, depending on profile type, fly cut and chuck
        /// rotation, adds a short or a full reset sequence. Returns the slot of the last line
        /// written.
        /// </summary>
        public int write_flame_off_section(int lineNum, int lineNumIndex, bool isLastCutLoop, int contourIndex)
        {
            int iLineNum = 0;
            string nc_contents = "";
            if (isLastCutLoop)
            {
                iLineNum = lineNum + (lineNumIndex + 1) * 10;
                nc_contents = "N" + iLineNum.ToString() + " G1\r\n";
                fileHandle.content = nc_contents;
                fileHandle.Write();
                lineNumIndex++;

                iLineNum = lineNum + (lineNumIndex + 1) * 10;
                nc_contents = "N" + iLineNum.ToString() + " M48\r\n";
                fileHandle.content = nc_contents;
                fileHandle.Write();
                lineNumIndex++;

                iLineNum = lineNum + (lineNumIndex + 1) * 10;
                nc_contents = "N" + iLineNum.ToString() + " M14\r\n";
                fileHandle.content = nc_contents;
                fileHandle.Write();
                lineNumIndex++;

                iLineNum = lineNum + (lineNumIndex + 1) * 10;
                nc_contents = "N" + iLineNum.ToString() + " G10\r\n";
                fileHandle.content = nc_contents;
                fileHandle.Write();
                lineNumIndex++;

                iLineNum = lineNum + (lineNumIndex + 1) * 10;
                nc_contents = "N" + iLineNum.ToString() + " U0 M08\r\n";
                fileHandle.content = nc_contents;
                fileHandle.Write();
                lineNumIndex++;

                // write_headupZ_section writes one line and returns the same slot, so the
                // increment after it is needed before the "|" line.
                lineNumIndex = write_headupZ_section(lineNum, lineNumIndex);
                lineNumIndex++;

                iLineNum = lineNum + (lineNumIndex + 1) * 10;
                nc_contents = "N" + iLineNum.ToString() + " |\r\n";
                fileHandle.content = nc_contents;
                fileHandle.Write();
            }
            else
            {
                iLineNum = lineNum + (lineNumIndex + 1) * 10;
                nc_contents = "N" + iLineNum.ToString() + " G1\r\n";
                fileHandle.content = nc_contents;
                fileHandle.Write();
                lineNumIndex++;

                iLineNum = lineNum + (lineNumIndex + 1) * 10;
                nc_contents = "N" + iLineNum.ToString() + " G04 F10\r\n";
                fileHandle.content = nc_contents;
                fileHandle.Write();
                lineNumIndex++;

                iLineNum = lineNum + (lineNumIndex + 1) * 10;
                nc_contents = "N" + iLineNum.ToString() + " G10\r\n";
                fileHandle.content = nc_contents;
                fileHandle.Write();
                lineNumIndex++;

                iLineNum = lineNum + (lineNumIndex + 1) * 10;
                nc_contents = "N" + iLineNum.ToString() + " G30\r\n";
                fileHandle.content = nc_contents;
                fileHandle.Write();

                // Profile type 1 always gets the sequence chosen by fly cut; other types decide by
                // the chuck angle change below.
                if (file_head_info.partProfileType == 1)
                {
                    if (list_loop_property[contourIndex - 1].isFlyCutOn)
                    {
                        lineNumIndex++;
                        iLineNum = lineNum + (lineNumIndex + 1) * 10;
                        nc_contents = "N" + iLineNum.ToString() + " U0 M08\r\n";
                        fileHandle.content = nc_contents;
                        fileHandle.Write();
                        
                    }
                    else
                    {
                        lineNumIndex++;
                        iLineNum = lineNum + (lineNumIndex + 1) * 10;
                        nc_contents = "N" + iLineNum.ToString() + " M14\r\n";
                        fileHandle.content = nc_contents;
                        fileHandle.Write();

                        lineNumIndex++;
                        iLineNum = lineNum + (lineNumIndex + 1) * 10;
                        nc_contents = "N" + iLineNum.ToString() + " G10\r\n";
                        fileHandle.content = nc_contents;
                        fileHandle.Write();

                        lineNumIndex++;
                        iLineNum = lineNum + (lineNumIndex + 1) * 10;
                        nc_contents = "N" + iLineNum.ToString() + " U0 M08\r\n";
                        fileHandle.content = nc_contents;
                        fileHandle.Write();

                        // G91 Z5 followed by G90 is a relative Z move of 5 and then a return to
                        // absolute coordinates.
                        lineNumIndex++;
                        iLineNum = lineNum + (lineNumIndex + 1) * 10;
                        nc_contents = "N" + iLineNum.ToString() + " G91 Z5\r\n";
                        fileHandle.content = nc_contents;
                        fileHandle.Write();

                        lineNumIndex++;
                        iLineNum = lineNum + (lineNumIndex + 1) * 10;
                        nc_contents = "N" + iLineNum.ToString() + " G90\r\n";
                        fileHandle.content = nc_contents;
                        fileHandle.Write();
                        
                    }
                }
                else
                {
                    // Index contourIndex - 2 is the previous contour, so the first contour of a
                    // profile other than type 1 gets no extra lines.
                    if (contourIndex >= 2)
                    {
                        // A chuck angle change of at most 0.1 degrees counts as none, e.g. 90.0 to
                        // 90.05; then fly cut alone adds U0 M08, otherwise the full sequence with
                        // the Z step is written. A larger change, e.g. 90 to 180, gets M14, G10
                        // and U0 M08 without the Z step.
                        if (Math.Abs(list_frog_jump_nodes[contourIndex - 2].curLoopEndChuckAngle - list_frog_jump_nodes[contourIndex - 1].curLoopStartChuckAngle) <= 0.1)
                        {
                            if (list_loop_property[contourIndex - 1].isFlyCutOn)
                            {
                                lineNumIndex++;
                                iLineNum = lineNum + (lineNumIndex + 1) * 10;
                                nc_contents = "N" + iLineNum.ToString() + " U0 M08\r\n";
                                fileHandle.content = nc_contents;
                                fileHandle.Write();
                            }
                            else
                            {
                                lineNumIndex++;
                                iLineNum = lineNum + (lineNumIndex + 1) * 10;
                                nc_contents = "N" + iLineNum.ToString() + " M14\r\n";
                                fileHandle.content = nc_contents;
                                fileHandle.Write();

                                lineNumIndex++;
                                iLineNum = lineNum + (lineNumIndex + 1) * 10;
                                nc_contents = "N" + iLineNum.ToString() + " G10\r\n";
                                fileHandle.content = nc_contents;
                                fileHandle.Write();

                                lineNumIndex++;
                                iLineNum = lineNum + (lineNumIndex + 1) * 10;
                                nc_contents = "N" + iLineNum.ToString() + " U0 M08\r\n";
                                fileHandle.content = nc_contents;
                                fileHandle.Write();

                                lineNumIndex++;
                                iLineNum = lineNum + (lineNumIndex + 1) * 10;
                                nc_contents = "N" + iLineNum.ToString() + " G91 Z5\r\n";
                                fileHandle.content = nc_contents;
                                fileHandle.Write();

                                lineNumIndex++;
                                iLineNum = lineNum + (lineNumIndex + 1) * 10;
                                nc_contents = "N" + iLineNum.ToString() + " G90\r\n";
                                fileHandle.content = nc_contents;
                                fileHandle.Write();
                                
                            }
                        }
                        else
                        {
                            lineNumIndex++;
                            iLineNum = lineNum + (lineNumIndex + 1) * 10;
                            nc_contents = "N" + iLineNum.ToString() + " M14\r\n";
                            fileHandle.content = nc_contents;
                            fileHandle.Write();

                            lineNumIndex++;
                            iLineNum = lineNum + (lineNumIndex + 1) * 10;
                            nc_contents = "N" + iLineNum.ToString() + " G10\r\n";
                            fileHandle.content = nc_contents;
                            fileHandle.Write();

                            lineNumIndex++;
                            iLineNum = lineNum + (lineNumIndex + 1) * 10;
                            nc_contents = "N" + iLineNum.ToString() + " U0 M08\r\n";
                            fileHandle.content = nc_contents;
                            fileHandle.Write();
                        }
                    }
                }
            }
            
            return lineNumIndex;
        }

        /// <summary>
        /// Writes G241L1 only for a contour whose part index and active loop id are both 1. Unlike
        /// most helpers it returns the next free slot after writing, not the slot of the line it
        /// wrote.
        /// </summary>
        public int write_rapid_move_section(int lineNum, int lineNumIndex, int contourIndex)
        {
            int iLineNum = 0;
            string nc_contents = "";

            if(list_loop_property[contourIndex - 1].partIndex == 1 && list_loop_property[contourIndex - 1].activePartLoopID == 1)
            {
                iLineNum = lineNum + (lineNumIndex + 1) * 10;
                nc_contents = "N" + iLineNum.ToString() + " G241L1\r\n";
                fileHandle.content = nc_contents;
                fileHandle.Write();
                lineNumIndex++;
            }

            return lineNumIndex;
        }

        /// <summary>
        /// Sequence for a contour cut without piercing: head down to the start height, record
        /// position, optional M49, G31, then two Q lines around a [G] line with the contour's start
        /// X, Y and chuck angle. Returns the slot of the final Q999906 line.
        /// </summary>
        public int write_flameon_nopierce_section(int lineNum, int lineNumIndex, int contourIndex, bool isFirstCutLoop, bool isLastCutLoop)
        {
            int iLineNum = 0;
            string nc_contents = "";
            // The start values come from the frog jump node, so X and Y are already rotated about
            // X and are formatted here with three decimals.
            string FX = parse_decimal_digit_num(list_frog_jump_nodes[contourIndex - 1].curLoopStartPoint.X);
            string FY = parse_decimal_digit_num(list_frog_jump_nodes[contourIndex - 1].curLoopStartPoint.Y);
            string FA = parse_decimal_digit_num(list_frog_jump_nodes[contourIndex - 1].curLoopStartChuckAngle);
            // Both helpers below return the slot of their last line, so each call is followed by
            // one increment.
            lineNumIndex = write_headdownZ_section(lineNum, lineNumIndex,contourIndex);
            lineNumIndex++;
            lineNumIndex = write_record_position_section(lineNum, lineNumIndex);
            lineNumIndex++;
            if (isFirstCutLoop)
            {
                // M49 is written for a first-cut contour only when it has an active loop id and
                // borders a common-line cut, and for every last-cut contour that is not also a
                // first-cut contour.
                if (isFirstCutLoop && list_loop_property[contourIndex - 1].activePartLoopID > 0 && list_loop_property[contourIndex - 1].isLoopAdjacentToCommonLineCut)
                {
                    iLineNum = lineNum + (lineNumIndex + 1) * 10;
                    nc_contents = "N" + iLineNum.ToString() + " M49\r\n";
                    fileHandle.content = nc_contents;
                    fileHandle.Write();
                    lineNumIndex++;
                }
            }
            else if (isLastCutLoop)
            {
                iLineNum = lineNum + (lineNumIndex + 1) * 10;
                nc_contents = "N" + iLineNum.ToString() + " M49\r\n";
                fileHandle.content = nc_contents;
                fileHandle.Write();
                lineNumIndex++;
            }
            iLineNum = lineNum + (lineNumIndex + 1) * 10;
            nc_contents = "N" + iLineNum.ToString() + " G31\r\n";
            fileHandle.content = nc_contents;
            fileHandle.Write();
            lineNumIndex++;

            iLineNum = lineNum + (lineNumIndex + 1) * 10;
            nc_contents = "N" + iLineNum.ToString() + " Q999905\r\n";
            fileHandle.content = nc_contents;
            fileHandle.Write();
            lineNumIndex++;

            iLineNum = lineNum + (lineNumIndex + 1) * 10;
            nc_contents = "N" + iLineNum.ToString() + " [G]X" + FX + " Y" + FY + " A" + FA + "\r\n";
            fileHandle.content = nc_contents;
            fileHandle.Write();
            lineNumIndex++;

            iLineNum = lineNum + (lineNumIndex + 1) * 10;
            nc_contents = "N" + iLineNum.ToString() + " Q999906\r\n";
            fileHandle.content = nc_contents;
            fileHandle.Write();

            return lineNumIndex;
        }

        /// <summary>
        /// Same as the no-pierce sequence from position recording to G31, but with no head-down or
        /// coordinate lines, ending with Q=P301; returns the slot of that last line.
        /// </summary>
        public int write_flameon_section(int lineNum, int lineNumIndex, bool isFirstCutLoop, bool isLastCutLoop, int contourIndex)
        {
            int iLineNum = 0;
        
            lineNumIndex = write_record_position_section(lineNum, lineNumIndex);
            lineNumIndex++;
            string nc_contents = "";
            if (isFirstCutLoop)
            {
                if (isFirstCutLoop && list_loop_property[contourIndex - 1].activePartLoopID > 0 && list_loop_property[contourIndex - 1].isLoopAdjacentToCommonLineCut)
                {
                    iLineNum = lineNum + (lineNumIndex + 1) * 10;
                    nc_contents = "N" + iLineNum.ToString() + " M49\r\n";
                    fileHandle.content = nc_contents;
                    fileHandle.Write();
                    lineNumIndex++;
                }
            }
            else if (isLastCutLoop)
            {
                iLineNum = lineNum + (lineNumIndex + 1) * 10;
                nc_contents = "N" + iLineNum.ToString() + " M49\r\n";
                fileHandle.content = nc_contents;
                fileHandle.Write();
                lineNumIndex++;
            }
            iLineNum = lineNum + (lineNumIndex + 1) * 10;
            nc_contents = "N" + iLineNum.ToString() + " G31\r\n";
            fileHandle.content = nc_contents;
            fileHandle.Write();

            lineNumIndex++;
            iLineNum = lineNum + (lineNumIndex + 1) * 10;
            nc_contents = "N" + iLineNum.ToString() + " Q=P301\r\n";
            fileHandle.content = nc_contents;
            fileHandle.Write();

            return lineNumIndex;
        }

        /// <summary>
        /// Rotates the point about the X axis by angle degrees, leaving X unchanged. Example: (1,
        /// 2, 3) at 90 degrees gives Y = 3 and Z = -2, up to a rounding error that the
        /// three-decimal formatting hides.
        /// </summary>
        public HSMathVector3D coordinate_transform_for_X_axis(double x, double y, double z, double angle)
        {
            double radian = Math.PI * angle / 180.0;

            HSMathVector3D p = new HSMathVector3D(x, y, z);
            p.Y = y * Math.Cos(radian) + z * Math.Sin(radian);
            p.Z = -y * Math.Sin(radian) + z * Math.Cos(radian);
            return p;
        }

        /// <summary>
        /// Always three decimals with a dot separator regardless of the machine culture, e.g. 12
        /// gives "12.000" and 1.23456 gives "1.235".
        /// </summary>
        public String parse_decimal_digit_num(double dSrc)
        {
            return dSrc.ToString("0.000", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Parses with the invariant culture first, so "90" becomes "90.000"; text that is not a
        /// number throws FormatException.
        /// </summary>
        public string parse_decimal_digit_num(string strSrc)
        {
            return Convert.ToDouble(strSrc, CultureInfo.InvariantCulture).ToString("0.000", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Wraps one G1 move in G31, Q=P301 and G4 before it and G4 after it; returns the slot of
        /// the closing G4.
        /// </summary>
        public int write_nc_file_leadin_leadout(int lineNum, int lineNumIndex, string X, string Y, string Z, string A)
        {
            int iLineNum = 0;
            string nc_contents = "";
            iLineNum = lineNum + (lineNumIndex + 1) * 10;
            nc_contents = "N" + iLineNum.ToString() + " G31\r\n";
            fileHandle.content = nc_contents;
            fileHandle.Write();
            lineNumIndex++;

            iLineNum = lineNum + (lineNumIndex + 1) * 10;
            nc_contents = "N" + iLineNum.ToString() + " Q=P301\r\n";
            fileHandle.content = nc_contents;
            fileHandle.Write();
            lineNumIndex++;

            iLineNum = lineNum + (lineNumIndex + 1) * 10;
            nc_contents = "N" + iLineNum.ToString() + " G4\r\n";
            fileHandle.content = nc_contents;
            fileHandle.Write();
            lineNumIndex++;

            iLineNum = lineNum + (lineNumIndex + 1) * 10;
            nc_contents = "N" + iLineNum.ToString() + " G1 X" + X + " Y" + Y + " Z" + Z + " A" + A + "\r\n";
            fileHandle.content = nc_contents;
            fileHandle.Write();
            lineNumIndex++;

            iLineNum = lineNum + (lineNumIndex + 1) * 10;
            nc_contents = "N" + iLineNum.ToString() + " G4\r\n";
            fileHandle.content = nc_contents;
            fileHandle.Write();

            return lineNumIndex;
        }

        /// <summary>
        /// Numbers tail lines from lineNum in steps of 10, e.g. 500 gives N500, N510; nothing is
        /// returned, so no later lines are expected.
        /// </summary>
        public void write_nc_file_tail(int lineNum)
        {
            string stageEndStr = "";
            for (int i = 0; i < tailList.Count; i++)
            {
                stageEndStr = "N" + (lineNum + i * 10).ToString() + " " + tailList[i] + "\r\n";
                fileHandle.content = stageEndStr;
                fileHandle.Write();
            }
        }

        /// <summary>
        /// Sends the head to Z 0.000; with support mode 2 or 3 it adds T, or T and O, both set to
        /// half the tube diameter value, e.g. 35 gives 17.500. Writes one line and returns the same
        /// slot.
        /// </summary>
        public int write_headupZ_section(int lineNum, int lineNumIndex)
        {
            int iLineNum = 0;
            string nc_contents = "";

            double dZ = 0;
            string Z = parse_decimal_digit_num(dZ);
            string D = parse_decimal_digit_num(file_head_info.tubeDiameter / 2.0);

            if (file_head_info.useSupport == 2)
            {
                iLineNum = lineNum + (lineNumIndex + 1) * 10;
                nc_contents = "N" + iLineNum.ToString() + " G0 Z" + Z + " T" + D + "\r\n";
                fileHandle.content = nc_contents;
                fileHandle.Write();
            }
            else if (file_head_info.useSupport == 3)
            {
                iLineNum = lineNum + (lineNumIndex + 1) * 10;
                nc_contents = "N" + iLineNum.ToString() + " G0 Z" + Z + " T" + D + " O" + D + "\r\n";
                fileHandle.content = nc_contents;
                fileHandle.Write();
            }
            else
            {
                iLineNum = lineNum + (lineNumIndex + 1) * 10;
                nc_contents = "N" + iLineNum.ToString() + " G0 Z" + Z + "\r\n";
                fileHandle.content = nc_contents;
                fileHandle.Write();
            }

            return lineNumIndex;
        }

        /// <summary>
        /// Writes one rapid line to 10 above the contour's start Z, with T, or T and O, for support
        /// modes 2 and 3; returns the same slot, so the caller increments.
        /// </summary>
        public int write_headdownZ_section(int lineNum, int lineNumIndex, int contourIndex)
        {
            int iLineNum = 0;
            string nc_contents = "";

            double dZ = 0, dT = 0;
            // Only the absolute sine and cosine of the start chuck angle are used, so angles 30
            // and 150 give the same offset.
            double curAngle = list_frog_jump_nodes[contourIndex - 1].curLoopStartChuckAngle * Math.PI / 180;
            double sinAngle = Math.Abs(Math.Sin(curAngle));
            double cosAngle = Math.Abs(Math.Cos(curAngle));
            string Z = "", T = "", O = "";
            // The offset is computed only for support modes above 1; dT always equals dZ, so the T
            // and O words carry the same value.
            if (file_head_info.useSupport > 1)
            {
                // For profile type 7 with start Z below half the tube height, the offset is minus
                // (half-width times the sine plus half-height times the cosine): width 30 and
                // height 40 give -20 at 0 degrees and -15 at 90 degrees. Otherwise it is minus the
                // start Z.
                if (file_head_info.partProfileType == 7 && list_frog_jump_nodes[contourIndex - 1].curLoopStartPoint.Z < file_head_info.tubeHeight / 2.0)
                {
                    dZ = -1.0 * file_head_info.tubeWidth / 2.0 * sinAngle - file_head_info.tubeHeight / 2.0 * cosAngle;
                    dT = dZ;
                }
                else
                {
                    dZ = list_frog_jump_nodes[contourIndex - 1].curLoopStartPoint.Z * (-1.0);
                    dT = dZ;
                }
            }

            if (file_head_info.useSupport == 2)
            {
                // Example: a start Z of 20 gives the word Z30.000.
                Z = parse_decimal_digit_num(list_frog_jump_nodes[contourIndex - 1].curLoopStartPoint.Z + 10);
                T = parse_decimal_digit_num(dZ);

                iLineNum = lineNum + (lineNumIndex + 1) * 10;
                nc_contents = "N" + iLineNum.ToString() + " G0 Z" + Z + " T" + T + "\r\n";
                _fileHandle.content = nc_contents;
                _fileHandle.Write();
            }
            else if (file_head_info.useSupport == 3)
            {

                Z = parse_decimal_digit_num(list_frog_jump_nodes[contourIndex - 1].curLoopStartPoint.Z + 10);
                T = parse_decimal_digit_num(dZ);
                O = parse_decimal_digit_num(dT);
                iLineNum = lineNum + (lineNumIndex + 1) * 10;
                nc_contents = "N" + iLineNum.ToString() + " G0 Z" + Z + " T" + T + " O" + O + "\r\n";
                _fileHandle.content = nc_contents;
                _fileHandle.Write();
            }
            else
            {
                Z = parse_decimal_digit_num(list_frog_jump_nodes[contourIndex - 1].curLoopStartPoint.Z + 10);
                iLineNum = lineNum + (lineNumIndex + 1) * 10;
                nc_contents = "N" + iLineNum.ToString() + " G0 Z" + Z + "\r\n";
                _fileHandle.content = nc_contents;
                _fileHandle.Write();
            }
     

            return lineNumIndex;
        }

        /// <summary>
        /// Writes G10 and a P-parameter line, returning the slot of the P line. P316 is the N
        /// number of the line that follows, e.g. N250 sets P316=260, which holds because every
        /// caller increments once after this call. P315 is always 1.
        /// </summary>
        public int write_record_position_section(int lineNum, int lineNumIndex)
        {
            int iLineNum = 0;
            string nc_contents = "";
            int mean = 1;
            iLineNum = lineNum + (lineNumIndex + 1) * 10;
            nc_contents = "N" + iLineNum.ToString() + " G10\r\n";
            _fileHandle.content = nc_contents;
            _fileHandle.Write();
            lineNumIndex++;

            // The T and O terms match the support modes in which the head-down and head-up helpers
            // write T and O words: T for mode 2, T and O for mode 3.
            if (file_head_info.useSupport == 2)
            {
                iLineNum = lineNum + (lineNumIndex + 1) * 10;
                nc_contents = "N" + iLineNum.ToString() + " P316=" + (iLineNum + 10).ToString() +
                    ",P309=X-G54X,P310=Y-G54Y,P311=Z-H020,P312=A-G54A,P313=T,P315=" + mean + "\r\n";
                _fileHandle.content = nc_contents;
                _fileHandle.Write();
            }
            else if(file_head_info.useSupport == 3)
            {
                iLineNum = lineNum + (lineNumIndex + 1) * 10;
                nc_contents = "N" + iLineNum.ToString() + " P316=" + (iLineNum + 10).ToString() +
                    ",P309=X-G54X,P310=Y-G54Y,P311=Z-H020,P312=A-G54A,P313=T,P314=O,P315=" + mean + "\r\n";
                _fileHandle.content = nc_contents;
                _fileHandle.Write();
            }
            else
            {
                iLineNum = lineNum + (lineNumIndex + 1) * 10;
                nc_contents = "N" + iLineNum.ToString() + " P316=" + (iLineNum + 10).ToString() +
                    ",P309=X-G54X,P310=Y-G54Y,P311=Z-H020,P312=A-G54A,P315=" + mean + "\r\n";
                _fileHandle.content = nc_contents;
                _fileHandle.Write();
            }
            
            
            return lineNumIndex;
        }

        #region  执行DLL文件的计算程序
        /// <summary>
        /// 获取当前运行的dll文件的地址
        /// </summary>
        public string get_cur_dll_directory
        {
            // Builds a path from the executing assembly's CodeBase URI, unescaping it so encoded
            // characters such as %20 become spaces again, and returns its directory.
            get
            {
                UriBuilder uri = new UriBuilder(Assembly.GetExecutingAssembly().CodeBase);
                string path = Path.GetDirectoryName(System.Uri.UnescapeDataString(uri.Path));
                return path;
            }
        }

        /// <summary>
        /// Reads a config file into head lines, tail lines and an NC directory; returns 0 on
        /// success and -1 for an empty file name or a missing HEAD, TAIL or NC_PATH marker. The out
        /// parameters hide the class properties with the same names, so the caller must assign
        /// headList and tailList itself.
        /// </summary>
        public int read_ncCfgFile(string CFGFileName, out List<string> headList, out List<string> tailList, out string NCDirectoryName)
        {
            int state = 0;
            headList = new List<string>();
            tailList = new List<string>();
            NCDirectoryName = "";

            List<string> lines = new List<string>();
            int HEAD_INDEX, TAIL_INDEX;
            int Path_INDEX = 0;
            if (string.IsNullOrEmpty(CFGFileName))
            {
                state = -1;
            }
            else
            {
                // Empty lines are dropped while reading, so marker positions and the line after
                // NC_PATH refer only to non-empty lines.
                StreamReader sr = new StreamReader(CFGFileName, Encoding.Default);
                while (!sr.EndOfStream)
                {
                    string line = sr.ReadLine();
                    if (line == null)
                    {
                        state = -1;
                        sr.Close();
                        return state;
                    }
                    if (line != string.Empty)
                    {
                        lines.Add(line);
                    }
                }
                sr.Close();

                // A marker must match a whole line exactly, case and spaces included, and only its
                // first occurrence counts.
                HEAD_INDEX = lines.IndexOf("HEAD");
                TAIL_INDEX = lines.IndexOf("TAIL");
                Path_INDEX = lines.IndexOf("NC_PATH");
                if (HEAD_INDEX == -1 || TAIL_INDEX == -1 || Path_INDEX == -1)
                {
                    state = -1;
                }
                else
                {
                    // The directory is the first non-empty line after NC_PATH; NC_PATH as the last
                    // line makes this index out of range.
                    NCDirectoryName = lines[Path_INDEX + 1];
                    // Head lines run from after HEAD to before TAIL, and tail lines run to the end
                    // of the file, so TAIL must follow HEAD and an NC_PATH block placed after HEAD
                    // is copied into these lists too.
                    for (int i = HEAD_INDEX + 1; i < TAIL_INDEX; i++)
                    {
                        headList.Add(lines[i]);
                    }
                    for (int i = TAIL_INDEX + 1; i < lines.Count; i++)
                    {
                        tailList.Add(lines[i]);
                    }
                    state = 0;
                }
            }
            return state;
        }
        #endregion
    }
}
