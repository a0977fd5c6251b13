/*
 * Post-processes a CAM NCI file into an NC program through a COM-callable class. PostNCIFileST3
 * reads the post-processor configuration for head lines, tail lines and the output folder. It then
 * reads the NCI file as pairs of lines and passes the results through NCI_File_Handle step by
 * step: loop parsing, loop properties, then jump nodes. Each intermediate result is stored both in
 * a field here and on the handler before the next step. Only then is the output file created and
 * parse_nc_file called.
 */
using BelvoLio.FileHandle;
using BelvoLio.NCHandle;
using BelvoLio.HSCustomClass;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Runtime.InteropServices;

namespace BelvoLio
{
    /// <summary>
    /// ClassInterfaceType.None means no class interface is generated, so COM clients reach the
    /// class through ISTNCIToNC, while ISTNCIToNC_Events is exposed as its event source.
    /// </summary>
    [
    ClassInterface(ClassInterfaceType.None),
    ComSourceInterfaces(typeof(ISTNCIToNC_Events)),
        Guid("73D69C66-CF80-45B4-968F-11E9E9013994"),
        ComVisible(true)
    ]
    public class STNCIToNC : ISTNCIToNC
    {
        private CFileHandle fileHandle;
        private List<string> headList;
        private List<string> tailList;
        private List<NCI_Node> NCI_Content;
        private List<NCI_Loop_Node> NCI_LOOP_NODES;
        private FILE_HEAD_INFO file_head_info;
        private List<LOOP_PROPERTY> list_loop_property;
        private List<Frog_Jump_Node> list_frog_jump_nodes;
        private NCI_File_Handle _nCI_File_Handle;

        public STNCIToNC()
        {
            // These instances are handed to the handler below, so the handler starts with the same
            // list and file-handle objects as the fields. PostNCIFileST3 later replaces the lists
            // on both sides.
            fileHandle = new CFileHandle("", "");
            headList = new List<string>();
            tailList = new List<string>();
            NCI_Content = new List<NCI_Node>();
            NCI_LOOP_NODES = new List<NCI_Loop_Node>();
            file_head_info = new FILE_HEAD_INFO(0, 0, 0, false, 0, 0);
            list_loop_property = new List<LOOP_PROPERTY>();
            list_frog_jump_nodes = new List<Frog_Jump_Node>();
            _nCI_File_Handle = new NCI_File_Handle(NCI_Content,
                list_loop_property,
                list_frog_jump_nodes,
                file_head_info,
                fileHandle);
        }

        /// <summary>
        /// 后置处理函数
        /// </summary>
        /// <param name="NCIFileName">后处理的NCI文件名</param>
        /// <param name="CFGFileName">后置处理器的配置文件名</param>
        /// <param name="TravelTime">OUT:空走时间</param>
        /// <param name="PierceTime">OUT:穿孔时间</param>
        /// <param name="CutTime">OUT:切割时间</param>
        /// <param name="PostVersion">IN:后置处理器版本号</param>
        /// <param name="SlientMode">IN:是否输出弹出信息</param>
        /// <param name="DonotDisplayInternalPrompt">IN:内部是否显示弹出消息 0-显示,1-不显示</param>

        public int PostNCIFileST3(string NCIFileName, string CFGFileName, ref double TravelTime, ref double PierceTime, ref double CutTime, int PostVersion, bool SlientMode, Boolean DonotDisplayInternalPrompt)
        {
            int rtn = 0;
            string ncFileName = "";
            string cfg;
            string fileNameNoSuffix = Path.GetFileNameWithoutExtension(NCIFileName);

            // Any non-zero result from reading the configuration is returned at once; the NCI file
            // is not opened and no NC file is created.
            rtn = _nCI_File_Handle.read_ncCfgFile(CFGFileName, out headList, out tailList, out cfg);
            if (rtn == 0)
            {
                // The program is named after the NCI file without its extension and placed in the
                // folder read from the configuration, e.g. "part1.nci" becomes Path.Combine(cfg, "part1.nc").
                ncFileName = Path.Combine(cfg, fileNameNoSuffix + ".nc");
                _nCI_File_Handle.headList = headList;
                _nCI_File_Handle.tailList = tailList;
            }
            else
            {
                return rtn;
            }
            //*************创建nc文件，将nci文件解析存储到list中***********
            NCI_Content = new List<NCI_Node>();
            // Each NCI record is two consecutive lines. With an odd line count, ReadLine returns
            // null for the last node's second line.
            using (StreamReader sr = new StreamReader(NCIFileName, Encoding.Default))
            {
                while (!sr.EndOfStream)
                {
                    string first_line = sr.ReadLine();
                    string second_line = sr.ReadLine();
                    NCI_Node nCI_Node = new NCI_Node(first_line, second_line);
                    NCI_Content.Add(nCI_Node);
                }
            }

            //*****************解析nci *****************
            _nCI_File_Handle.nCI_Content = NCI_Content;
            // The order matters, since each call works from what the earlier ones stored on the
            // handler: content before loop parsing, loops before properties and jump nodes.
            NCI_LOOP_NODES = _nCI_File_Handle.parse_nci_loop(out file_head_info);
            _nCI_File_Handle.file_head_info = file_head_info;
            list_loop_property = _nCI_File_Handle.get_all_loop_properties(NCI_LOOP_NODES);
            _nCI_File_Handle.list_loop_property = list_loop_property;
            list_frog_jump_nodes = _nCI_File_Handle.get_all_loop_line_arc_nc_codes(NCI_LOOP_NODES);
            _nCI_File_Handle.list_frog_jump_nodes = list_frog_jump_nodes;
            // This is the CFileHandle instance given to the handler in the constructor, so setting
            // its path and creating the file here happens right before NC output starts.
            fileHandle.path = ncFileName;
            fileHandle.CreateTextFile();
            // It is passed no arguments; the handler properties assigned above are all it has been
            // given. The method returns 0 on this path, since rtn still holds the configuration
            // result.
            _nCI_File_Handle.parse_nc_file();
            return rtn;
        }
    }
}
