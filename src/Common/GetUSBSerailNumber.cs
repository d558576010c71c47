// 本机所接 U 盘（USB 大容量存储设备）的序列号，取自 Linux 的 /sys/bus/usb/devices。
using System.Collections.Generic;
using System.IO;

namespace WindowsFormsApplication7
{
    public class GetUSBSerailNumber
    {
        public List<string> matchDriveLetterWithSerial()
        {
            List<string> serials = new List<string>();
            if (!Directory.Exists("/sys/bus/usb/devices"))
                return serials;
            foreach (string device in Directory.GetDirectories("/sys/bus/usb/devices"))
            {
                string serial = Path.Combine(device, "serial");
                if (!File.Exists(serial))
                    continue;
                // 接口类 08 为大容量存储
                foreach (string usbInterface in Directory.GetDirectories(device, "*:*"))
                {
                    string cls = Path.Combine(usbInterface, "bInterfaceClass");
                    if (File.Exists(cls) && File.ReadAllText(cls).Trim() == "08")
                    {
                        serials.Add(File.ReadAllText(serial).Trim().ToUpper());
                        break;
                    }
                }
            }
            return serials;
        }
    }
}
