// KML 文档头尾与三维模型地标（模型文件与 KML 同在 KMZ 根目录，href 即文件名）。
namespace KML处理专家
{
    public class KML转换类
    {
        public string modekmlhead = "<?xml version=\"1.0\" encoding=\"UTF-8\"?><kml xmlns=\"http://www.opengis.net/kml/2.2\"><Document><name>";
        public string modekmlend = "</Document></kml>";

        // lonlat 为 "经度,纬度"
        public string creat3dplacemark(string name, string modelHref, string lonlat, string heading)
        {
            string[] p = lonlat.Split(',');
            return "<Placemark><name>" + name + "</name><Model><altitudeMode>relativeToGround</altitudeMode><Location><longitude>" + p[0].Trim()
                + "</longitude><latitude>" + p[1].Trim() + "</latitude><altitude>0</altitude></Location><Orientation><heading>" + heading
                + "</heading><tilt>0</tilt><roll>0</roll></Orientation><Scale><x>1</x><y>1</y><z>1</z></Scale><Link><href>" + System.Security.SecurityElement.Escape(modelHref)
                + "</href></Link></Model></Placemark>";
        }
    }
}
