/*
 * Holds a path and some text and writes that text to the file in one of two ways. CreateTextFile
 * empties any existing file and opens an append-mode writer, Write sends the current content
 * through it and flushes, and CloseTextFile closes the writer and then the stream. AppendText
 * instead appends the content directly and needs no open stream.
 */
using System.Linq;
using System.Text;
using System.IO;

namespace BelvoLio.FileHandle
{
    class CFileHandle
    {
        string _path;

        FileStream _fileStream;
        StreamWriter _streamWriter;

        string _content;

        public CFileHandle(string path, string content)
        {
            _path = path;
            _content = content;
        }

        public void CreateTextFile()
        {
            //判断文件是否存在, 如果存在,则进行清空，节省IO操作
            if (File.Exists(_path))
            {
                // Emptying the file first means the append-mode stream below starts at offset
                // zero, so the file holds only what Write adds afterwards.
                File.WriteAllText(_path, string.Empty);
            }

            _fileStream = new FileStream(_path, FileMode.Append, FileAccess.Write);
            _streamWriter = new StreamWriter(_fileStream, Encoding.Default); //创建写入流
        }


        public void Write()
        {
            // CreateTextFile must run first, or _streamWriter is null. Flush writes the buffered
            // text out at once instead of waiting for close.
            _streamWriter.Write(content);
            _streamWriter.Flush();

        }


        public void AppendText()
        {
            File.AppendAllText(_path, _content);
        }

        /// <summary>
        /// 关闭加载文件流
        /// </summary>
        public void CloseTextFile()
        {
            _streamWriter.Close();
            _fileStream.Close();
        }


        public string path
        {
            get { return _path; }
            set { _path = value; }
        }

        public string content
        {
            get { return _content; }
            set { _content = value; }
        }

        public FileStream fileStream
        {
            get { return _fileStream; }
        }

        public StreamWriter streamWriter
        {
            get { return _streamWriter; }
        }





    }
}
