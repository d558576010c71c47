// 软件注册：本机机器码，以及由机器码和版本级别（"1"、"2"、"3"）算出的注册码。
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace photo2kml
{
    public class SoftReg
    {
        // 机器码：取 /etc/machine-id（没有时取计算机名）的摘要
        public string GetMNum()
        {
            string id = File.Exists("/etc/machine-id") ? File.ReadAllText("/etc/machine-id").Trim() : Environment.MachineName;
            return Digest(id);
        }

        // 小写：Mono 的注册表把子键名存为小写，Form1_Load 用子键名与它比较
        public string GetRNum1(string level)
        {
            return Digest("txzdqrj.INI|" + GetMNum() + "|" + level).ToLower();
        }

        private static string Digest(string text)
        {
            using (MD5 md5 = MD5.Create())
                return BitConverter.ToString(md5.ComputeHash(Encoding.UTF8.GetBytes(text))).Replace("-", "").Substring(0, 24);
        }
    }
}
