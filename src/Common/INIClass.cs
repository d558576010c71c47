// INI 配置文件读写（托管实现，UTF-8；节名、键名不区分大小写）。
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace 读取EXCEL
{
    public class INIClass
    {
        public string inipath;

        public INIClass(string INIPath)
        {
            inipath = INIPath;
        }

        public void IniWriteValue(string Section, string Key, string Value)
        {
            List<string> lines = File.Exists(inipath) ? new List<string>(File.ReadAllLines(inipath, Encoding.UTF8)) : new List<string>();
            int end;
            int i = Find(lines, Section, Key, out end);
            if (i >= 0)
                lines[i] = Key + "=" + Value;
            else if (end >= 0)
                lines.Insert(end, Key + "=" + Value);
            else
            {
                lines.Add("[" + Section + "]");
                lines.Add(Key + "=" + Value);
            }
            File.WriteAllLines(inipath, lines, Encoding.UTF8);
        }

        public string IniReadValue(string Section, string Key)
        {
            if (!File.Exists(inipath))
                return "";
            string[] lines = File.ReadAllLines(inipath, Encoding.UTF8);
            int end;
            int i = Find(lines, Section, Key, out end);
            return i < 0 ? "" : lines[i].Substring(lines[i].IndexOf('=') + 1).Trim();
        }

        // 返回键所在行（无则 -1）；end 为该节最后一个非空行之后的位置（无此节则 -1）
        private static int Find(IList<string> lines, string section, string key, out int end)
        {
            end = -1;
            bool inSection = false;
            for (int i = 0; i < lines.Count; i++)
            {
                string t = lines[i].Trim();
                if (t.StartsWith("[") && t.EndsWith("]"))
                {
                    inSection = string.Equals(t.Substring(1, t.Length - 2).Trim(), section, StringComparison.OrdinalIgnoreCase);
                    if (inSection)
                        end = i + 1;
                }
                else if (inSection && t.Length > 0)
                {
                    end = i + 1;
                    int eq = t.IndexOf('=');
                    if (eq > 0 && string.Equals(t.Substring(0, eq).Trim(), key, StringComparison.OrdinalIgnoreCase))
                        return i;
                }
            }
            return -1;
        }
    }
}
