// KML 转 GIS 格式：调用 GDAL 的 ogr2ogr 命令行程序。
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;

namespace KML处理专家
{
    public class ogr2ogr
    {
        public enum filetype
        {
            [Description("ESRI Shapefile")] shp,
            [Description("DXF")] dxf,
            [Description("GML")] gml,
            [Description("GPX")] gpx,
            [Description("MapInfo File")] mapinfo
        }

        public string GetEnumDescription(filetype type)
        {
            DescriptionAttribute[] a = (DescriptionAttribute[])typeof(filetype).GetField(type.ToString()).GetCustomAttributes(typeof(DescriptionAttribute), false);
            return a[0].Description;
        }

        public void convertGisFile(string format, string outFile, string inKml)
        {
            string input = inKml, options = "";
            if (format == "DXF" || format == "MapInfo File")
            {
                // 这两种格式一个文件只有一个图层：去掉文件夹，使全部地标成为一个图层
                input = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".kml");
                File.WriteAllText(input, Regex.Replace(File.ReadAllText(inKml), @"<Folder>\s*(<name>.*?</name>)?|</Folder>", ""));
            }
            if (format == "MapInfo File" || format == "ESRI Shapefile")
                options = " -lco ENCODING=CP936";
            if (format == "GPX")
                options = " --config OGR_SKIP LIBKML -skipfailures"; // 按几何类型分层：点为航点，线为航线；面不能存入 GPX
            Process p = Process.Start(new ProcessStartInfo("ogr2ogr", "-f \"" + format + "\" \"" + outFile + "\" \"" + input + "\"" + options)
            {
                UseShellExecute = false,
                CreateNoWindow = true
            });
            p.WaitForExit();
            if (input != inKml)
                File.Delete(input);
        }
    }
}
