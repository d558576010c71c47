// 基站扇区：按方向角、半功率角和半径算出扇区圆弧上的点（球面大圆公式）。
using System;
using System.Globalization;
using System.Text;

namespace 坐标解算
{
    public class Class1
    {
        // 返回圆弧各点 "经度,纬度,0"，以空格分隔；调用方在首尾加上站点，并把 ",0" 换成所需高度。
        // n 为圆弧分段数，0 时每度一段；h、h2 不影响扇区形状（高度由调用方填写）。
        public string getcoordslist(double lon, double lat, double h, double r, double azimuth, double beamwidth, int n, double h2)
        {
            if (n <= 0)
                n = Math.Max(1, (int)Math.Ceiling(beamwidth));
            double d = r / 6378137.0, lat1 = lat * Math.PI / 180, lon1 = lon * Math.PI / 180;
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i <= n; i++)
            {
                double b = (azimuth - beamwidth / 2 + beamwidth * i / n) * Math.PI / 180;
                double lat2 = Math.Asin(Math.Sin(lat1) * Math.Cos(d) + Math.Cos(lat1) * Math.Sin(d) * Math.Cos(b));
                double lon2 = lon1 + Math.Atan2(Math.Sin(b) * Math.Sin(d) * Math.Cos(lat1), Math.Cos(d) - Math.Sin(lat1) * Math.Sin(lat2));
                if (i > 0)
                    sb.Append(' ');
                sb.Append((lon2 * 180 / Math.PI).ToString("0.0000000", CultureInfo.InvariantCulture)).Append(',')
                  .Append((lat2 * 180 / Math.PI).ToString("0.0000000", CultureInfo.InvariantCulture)).Append(",0");
            }
            return sb.ToString();
        }
    }
}
