/*
 * Writes a file through a temporary sibling and swaps it in, keeping the previous target as a .bak
 * file. Loads a file with failures routed to a callback instead of thrown.
 */
using System;
using System.IO;

namespace MyLib.IO
{
    public static class FileSystem
    {
        /// <summary>
        /// 使用临时文件替换目标文件.如果目标文件存在，会将它移至同目录，并为文件名添加后缀名 .bak。
        /// </summary>
        public static void ReplaceAndBackup(string tempFile, string targetFile)
        {
            if (File.Exists(targetFile))
            {
                string backup = targetFile + ".bak";
                // File.Delete doesn't throw when the backup is missing, and clearing an old .bak
                // first keeps the following Move from failing on an existing name.
                File.Delete(backup);
                File.Move(targetFile, backup);
            }
            File.Move(tempFile, targetFile);
        }

        /// <summary>
        /// 使用临时文件替换目标文件.如果目标文件存在，会将它移至同目录，并为文件名添加后缀名 .bak。
        /// </summary>
        /// <param name="targetPath">目标文件对应的完整路径.</param>
        /// <param name="save"> 保存目标文件的委托, 参数为临时文件路径.</param>
        public static bool SaveAndBackup(string targetPath, Action<string> save, Action<Exception> onFail)
        {
            try
            {
                // save must write to this path. An exception from save or from the swap goes to
                // onFail and yields false, and the .tmp file is not removed.
                string temp = targetPath + ".tmp";
                save(temp);
                ReplaceAndBackup(temp, targetPath);
                return true;
            }
            catch (Exception ex)
            {
                onFail(ex);
            }
            return false;
        }

        public static bool SafeLoad(string path, Action<string> load, Action<Exception> onFail)
        {
            // A missing file returns false without calling onFail, so the result alone doesn't
            // tell it apart from a failed load.
            if (!File.Exists(path))
            {
                return false;
            }
            try
            {
                load(path);
                return true;
            }
            catch (Exception ex)
            {
                onFail(ex);
            }
            return false;
        }
    }
}
