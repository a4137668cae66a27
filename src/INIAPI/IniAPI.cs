/*
 * Reads and writes key=value lines grouped under [section] headers in a text file. Each call holds
 * the one static lock for its whole read or read-modify-write and turns '\' in the path into the
 * local separator. Section and key names are compared case-insensitively after trimming. Lines
 * before the first header belong to no section and never match.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace INIAPI
{
    /// <summary>
    /// INI配置文件读写（托管实现）：[section] key=value
    /// </summary>
    public class IniAPI
    {
        private static readonly object m_Lock = new object();

        /// <summary>
        /// 读取键值，文件、节或键不存在时返回默认值
        /// </summary>
        public static string INIGetStringValue(string path, string section, string key, string defaultValue)
        {
            lock (m_Lock)
            {
                string file = LocalPath(path);
                if (!File.Exists(file))
                    return defaultValue;
                // Holds the name of the section the scan is in. It stays null until the first
                // header and each later header replaces it, so the first matching key in any block
                // with that section name wins.
                string current = null;
                // For a line ' Port = 80=x ' the key is the trimmed text before the first '=' and
                // the value is '80=x', the trimmed rest.
                foreach (string raw in File.ReadAllLines(file))
                {
                    string line = raw.Trim();
                    if (line.StartsWith("[") && line.EndsWith("]"))
                        current = line.Substring(1, line.Length - 2).Trim();
                    else if (current != null && string.Equals(current, section, System.StringComparison.OrdinalIgnoreCase) && line.Contains("=")
                        && string.Equals(line.Substring(0, line.IndexOf('=')).Trim(), key, System.StringComparison.OrdinalIgnoreCase))
                        return line.Substring(line.IndexOf('=') + 1).Trim();
                }
                return defaultValue;
            }
        }

        /// <summary>
        /// 写入键值，按需创建文件、节和键，其余内容保持不变
        /// </summary>
        public static void INIWriteValue(string path, string section, string key, string value)
        {
            lock (m_Lock)
            {
                string file = LocalPath(path);
                List<string> lines = File.Exists(file) ? File.ReadAllLines(file).ToList() : new List<string>();
                int sectionLine = -1, end = lines.Count;
                for (int i = 0; i < lines.Count; i++)
                {
                    string line = lines[i].Trim();
                    if (line.StartsWith("[") && line.EndsWith("]"))
                    {
                        // The first header after the matched section stops the scan, so only the
                        // first block with that name is searched or extended.
                        if (sectionLine >= 0) { end = i; break; }
                        if (string.Equals(line.Substring(1, line.Length - 2).Trim(), section, System.StringComparison.OrdinalIgnoreCase))
                            sectionLine = i;
                    }
                    else if (sectionLine >= 0 && line.Contains("=")
                        && string.Equals(line.Substring(0, line.IndexOf('=')).Trim(), key, System.StringComparison.OrdinalIgnoreCase))
                    {
                        // The line is rewritten in the caller's spelling of the key, losing its
                        // old spacing, and the file is saved at once.
                        lines[i] = key + "=" + value;
                        File.WriteAllLines(file, lines);
                        return;
                    }
                }
                // A missing section is appended as a header at the end of the file, so the key
                // lands right after it.
                if (sectionLine < 0)
                {
                    lines.Add("[" + section + "]");
                    end = lines.Count;
                }
                // Steps back over blank lines at the section's tail so the new key follows the
                // last entry and the gap before the next header stays. For '[A]','x=1','','[B]',
                // end drops from 3 to 2 and 'y=2' goes after 'x=1'.
                while (end > sectionLine + 1 && lines[end - 1].Trim() == "")
                    end--;
                lines.Insert(end, key + "=" + value);
                File.WriteAllLines(file, lines);
            }
        }

        /// <summary>
        /// 程序中路径以“\”分隔，转换为本机分隔符
        /// </summary>
        private static string LocalPath(string path)
        {
            return path.Replace('\\', Path.DirectorySeparatorChar);
        }
    }
}
