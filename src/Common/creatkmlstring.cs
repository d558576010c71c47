/*
 * Builds KML 2.2 documents and fragments as strings by joining fixed markup pieces with values
 * passed in by the caller. Each piece constant first closes the element that the previous value
 * filled, then opens the next one. The builder methods therefore append in a strict piece, value,
 * piece order, and skipping or reordering a step yields mismatched tags. The network link and
 * ground overlay methods return a complete kml root. The placemark and style methods return
 * fragments, which a caller places between pointandlinehead and pointandlineend. Values are
 * appended verbatim with no XML escaping, so text holding < or & must already be escaped.
 */
using System;
using System.Linq;
using System.Text;

namespace 读取EXCEL
{
    /// <summary>
    /// kmlimagehead is a writable instance field, and creatimageoverlay reads it. Changing it on
    /// one instance affects only that instance's overlays. pointandlinehead,
    /// pointandlineheadwithoutname, pointandlineend and yellow4linestyle are not read by any method
    /// here; callers use them when wrapping fragments.
    /// </summary>
    public class creatsimplepointarray
    {
        #region 网络链接头和尾

        //创建网络链接的字符串头
        public const string networklinkhead = "<?xml version=\"1.0\" encoding=\"UTF-8\"?><kml xmlns=\"http://www.opengis.net/kml/2.2\" xmlns:gx=\"http://www.google.com/kml/ext/2.2\" xmlns:kml=\"http://www.opengis.net/kml/2.2\" xmlns:atom=\"http://www.w3.org/2005/Atom\">";
        //网络链接的名称
        public const string networklinkname = "<NetworkLink><name>";
        //网络链接的链接
        public const string networklinkhref = "</name><Link><href>";
        //刷新模式refreshmode
        public const string networklinkRefreshMode = "</href><refreshMode>";
        //刷新间隔refreshinterval
        public const string networklinkRefreshInterval = "</refreshMode><refreshInterval>";
        //网络链接文件的结尾尾
        public const string networklinkend = "</refreshInterval></Link></NetworkLink></kml>";

        #endregion

        #region kml的方片文件头和尾

        //创建图片广告覆层的字符串头
        public string kmlimagehead = "<?xml version=\"1.0\" encoding=\"UTF-8\"?><kml xmlns=\"http://www.opengis.net/kml/2.2\" xmlns:gx=\"http://www.google.com/kml/ext/2.2\" xmlns:kml=\"http://www.opengis.net/kml/2.2\" xmlns:atom=\"http://www.w3.org/2005/Atom\">";
        //图片广告填加名称命名
        public const string kmlimageaddpicturename = "<GroundOverlay><name>";
        //图片覆层的透明度
        public const string kmlimagecolor = "</name><color>";
        //图片覆层的链接地址
        public const string kmlimageaddhref = "</color><Icon><href>";
        //图片覆层的离地高度 
        public const string kmlaltitude = "</href><viewBoundScale>0.75</viewBoundScale></Icon><altitude>";
        //图片覆层的离地的高度模式，相对地面还是绝对高度
        public const string kmlaltitudemode = "</altitude><altitudeMode>";
        //图片覆层向外接的外界范围，上下左右，还有覆层的旋转角度
        public const string kmlnorth = "</altitudeMode><LatLonBox><north>";
        /// <summary>
        /// north and south take latitudes, and east and west take longitudes, in decimal degrees.
        /// rotation is in degrees, counter-clockwise about the box centre.
        /// </summary>
        public const string kmlsouth = "</north><south>";
        public const string kmleast = "</south><east>";
        public const string kmlwest = "</east><west>";
        public const string kmlrotation = "</west><rotation>";
        //图片广告覆层的结束字符串
        public const string kmlimageoverlayend = "</rotation></LatLonBox></GroundOverlay></kml>";

        //创建轨迹的（黄色横线粗）的字符串头
        public const string kmlyellowlinestylehead = "<?xml version=\"1.0\" encoding=\"UTF-8\"?><kml xmlns=\"http://www.opengis.net/kml/2.2\" xmlns:gx=\"http://www.google.com/kml/ext/2.2\" xmlns:kml=\"http://www.opengis.net/kml/2.2\" xmlns:atom=\"http://www.w3.org/2005/Atom\"><Document><name>KmlFile</name><Style id=\"s_ylw-pushpin\"><IconStyle><scale>1.1</scale><Icon><href>http://maps.google.com/mapfiles/kml/pushpin/ylw-pushpin.png</href></Icon><hotSpot x=\"20\" y=\"2\" xunits=\"pixels\" yunits=\"pixels\"/></IconStyle><LineStyle><color>ff00ffff</color><width>3</width></LineStyle></Style><StyleMap id=\"m_ylw-pushpin\"><Pair><key>normal</key><styleUrl>#s_ylw-pushpin</styleUrl></Pair><Pair><key>highlight</key><styleUrl>#s_ylw-pushpin_hl</styleUrl></Pair></StyleMap><Style id=\"s_ylw-pushpin_hl\"><IconStyle><scale>1.3</scale><Icon><href>http://maps.google.com/mapfiles/kml/pushpin/ylw-pushpin.png</href></Icon><hotSpot x=\"20\" y=\"2\" xunits=\"pixels\" yunits=\"pixels\"/></IconStyle><LineStyle><color>ff00ffff</color><width>3</width></LineStyle></Style>";
        //创建黄线的字符串尾
        public const string kmllineend = "</Document></kml>";

        #endregion

        #region 点和线的文件头和尾

        /// <summary>
        /// Opens a Document with a fixed name. Style and placemark fragments go after it, and
        /// pointandlineend then closes both Document and kml.
        /// </summary>
        public string pointandlinehead = "<?xml version=\"1.0\" encoding=\"UTF-8\"?><kml xmlns=\"http://www.opengis.net/kml/2.2\" xmlns:gx=\"http://www.google.com/kml/ext/2.2\" xmlns:kml=\"http://www.opengis.net/kml/2.2\" xmlns:atom=\"http://www.w3.org/2005/Atom\"><Document><name>生成的kml</name>";
        /// <summary>
        /// Ends inside an open name element. The caller must append the document name and then
        /// "&lt;/name&gt;" before adding any fragment.
        /// </summary>
        public string pointandlineheadwithoutname = "<?xml version=\"1.0\" encoding=\"UTF-8\"?><kml xmlns=\"http://www.opengis.net/kml/2.2\" xmlns:gx=\"http://www.google.com/kml/ext/2.2\" xmlns:kml=\"http://www.opengis.net/kml/2.2\" xmlns:atom=\"http://www.w3.org/2005/Atom\"><Document><name>";
        public string pointandlineend = "</Document></kml>";
        //宽度为4的黄线样式
        public string yellow4linestyle = "<Style id=\"sh_ylw-pushpin\"><IconStyle><scale>1.3</scale><Icon><href>http://maps.google.com/mapfiles/kml/pushpin/ylw-pushpin.png</href></Icon><hotSpot x=\"20\" y=\"2\" xunits=\"pixels\" yunits=\"pixels\"/></IconStyle><LineStyle><color>ff00ffff</color><width>4</width></LineStyle></Style><Style id=\"sn_ylw-pushpin\"><IconStyle><scale>1.1</scale><Icon><href>http://maps.google.com/mapfiles/kml/pushpin/ylw-pushpin.png</href></Icon><hotSpot x=\"20\" y=\"2\" xunits=\"pixels\" yunits=\"pixels\"/></IconStyle><LineStyle><color>ff00ffff</color><width>4</width></LineStyle></Style><StyleMap id=\"yellow4\"><Pair><key>normal</key><styleUrl>#sn_ylw-pushpin</styleUrl></Pair><Pair><key>highlight</key><styleUrl>#sh_ylw-pushpin</styleUrl></Pair></StyleMap>";

        #endregion

        #region 图片的headphoto和tail

        //图片stylemap的头
        public const string iconhead = "<StyleMap id=\"";
        /// <summary>
        /// The leading quote closes the id attribute opened by iconhead. What follows each '#' is
        /// the id plus a state suffix, added by creatzdyiconfrom.
        /// </summary>
        public const string iconnormalhead = "\"><Pair><key>normal</key><styleUrl>#";
        public const string iconunnormalhead = "</styleUrl></Pair><Pair><key>highlight</key><styleUrl>#";
        public const string iconend = "</styleUrl></Pair></StyleMap>";
        #endregion

        #region 创建点

        //kml文件style头
        public const string conid = "<Style id=\"";
        /// <summary>
        /// Starts with a quote that closes the id attribute opened by the literal "&lt;Style
        /// id=\"". The icon colour that follows is a KML aabbggrr hex string, for example ff00ffff
        /// for opaque yellow.
        /// </summary>
        public const string concolor = "\"><IconStyle><color>";
        public const string conscale = "</color><scale>";
        public const string coniconhref = "</scale><Icon><href>";
        /// <summary>
        /// Fixes the icon hot spot at pixel offset (20, 2) for every style built from it. Only the
        /// label colour and scale remain settable.
        /// </summary>
        public const string connamecolor = "</href></Icon><hotSpot x=\"20\" y=\"2\" xunits=\"pixels\" yunits=\"pixels\"/></IconStyle><LabelStyle><color>";
        public const string conplacenamescale = "</color><scale>";
        public const string conplacemarkend = "</scale></LabelStyle></Style>";

        //创建一般的点的图标样式
        public const string yst = "<Style id=\"";

        /// <summary>
        /// Fixes the icon scale at 1.1 and emits no colour or label style.
        /// </summary>
        public const string yszj = "\"><IconStyle><scale>1.1</scale><Icon><href>";
        public const string ysw = "</href></Icon></IconStyle></Style>";

        #endregion

        #region  创建黄线

        //线的样式
        public const string lineconcolor = "\"><LineStyle><color>";
        /// <summary>
        /// The width value is in pixels, as KML defines for LineStyle.
        /// </summary>
        public const string lineconwidth = "</color><width>";
        public const string linestyleend = "</width></LineStyle></Style>";
        public const string conlineid = "<Style id=\"";

        #endregion

        #region 创建网络链接文件

        /// <summary>
        /// Returns a complete single-NetworkLink document and writes nothing to disk, unlike the
        /// overload below.
        /// </summary>
        public string creatnetworklink(string name, string href, string refreshmode, string refreshinterval)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(networklinkhead);
            sb.Append(networklinkname);
            sb.Append(name);
            sb.Append(networklinkhref);
            sb.Append(href);
            sb.Append(networklinkRefreshMode);
            sb.Append(refreshmode);
            sb.Append(networklinkRefreshInterval);
            sb.Append(refreshinterval);
            sb.Append(networklinkend);
            return sb.ToString();
        }

        /// <summary>
        /// Builds the same text as the four-argument overload. It writes it with File.WriteAllText,
        /// which creates or overwrites savefilename as UTF-8 without a byte-order mark, matching
        /// the declared encoding, and then returns it. If the write throws, no string is returned.
        /// </summary>
        public string creatnetworklink(string name, string href, string refreshmode, string refreshinterval, string savefilename)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(networklinkhead);
            sb.Append(networklinkname);
            sb.Append(name);
            sb.Append(networklinkhref);
            sb.Append(href);
            sb.Append(networklinkRefreshMode);
            sb.Append(refreshmode);
            sb.Append(networklinkRefreshInterval);
            sb.Append(refreshinterval);
            sb.Append(networklinkend);
            System.IO.File.WriteAllText(savefilename, sb.ToString());
            return sb.ToString();
        }

        #endregion

        #region 创建图片覆层

        /// <summary>
        /// Produces a whole GroundOverlay document whose head comes from the instance field
        /// kmlimagehead. viewBoundScale is fixed at 0.75 inside kmlaltitude and cannot be set here.
        /// altitudemode should be a KML mode such as clampToGround or absolute.
        /// </summary>
        public string creatimageoverlay(string name, string color, string href, string altitude, string altitudemode, string north, string south, string east, string west, string rotation)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(kmlimagehead);
            sb.Append(kmlimageaddpicturename);
            sb.Append(name);
            sb.Append(kmlimagecolor);
            sb.Append(color);
            sb.Append(kmlimageaddhref);
            sb.Append(href);
            sb.Append(kmlaltitude);
            sb.Append(altitude);
            sb.Append(kmlaltitudemode);
            sb.Append(altitudemode);
            sb.Append(kmlnorth);
            sb.Append(north);
            sb.Append(kmlsouth);
            sb.Append(south);
            sb.Append(kmleast);
            sb.Append(east);
            sb.Append(kmlwest);
            sb.Append(west);
            sb.Append(kmlrotation);
            sb.Append(rotation);
            sb.Append(kmlimageoverlayend);
            return sb.ToString();
        }

        #endregion

        #region

        //创建一般性的点
        public string creatpointplacemark(string name, string description, string styleUrl, string coordinates)
        {
            // styleUrl is written exactly as given, so a local style needs its leading '#', e.g.
            // "#yellow4". coordinates is a single "longitude,latitude[,altitude]" tuple.
            StringBuilder sb = new StringBuilder();
            sb.Append("<Placemark><name>");
            sb.Append(name);
            sb.Append("</name><description>");
            sb.Append(description);
            sb.Append("</description><styleUrl>");
            sb.Append(styleUrl);
            sb.Append("</styleUrl><Point><coordinates>");
            sb.Append(coordinates);
            sb.Append("</coordinates></Point></Placemark>");
            return sb.ToString();
        }

        //创建简单的线
        public string creatsimpleline(string name, string description, string styleurl, string coordinates)
        {
            // Always writes tessellate 1 and relativeToGround. coordinates holds
            // whitespace-separated lon,lat,alt tuples. As with points, styleurl must carry its own
            // '#'.
            StringBuilder sb = new StringBuilder();
            sb.Append("<Placemark><name>");
            sb.Append(name);
            sb.Append("</name><description>");
            sb.Append(description);
            sb.Append("</description><styleUrl>");
            sb.Append(styleurl);
            sb.Append("</styleUrl><LineString><tessellate>1</tessellate><altitudeMode>relativeToGround</altitudeMode><coordinates>");
            sb.Append(coordinates);
            sb.Append("</coordinates></LineString></Placemark>");
            return sb.ToString();
        }

        public string creatsimpleline(string name, string description, string styleurl, string coordinates, string altitudemode)
        {
            StringBuilder sb = new StringBuilder();
            // altitudemode must not be null, because Trim is called on it. A blank or
            // whitespace-only value drops the altitudeMode element, leaving the viewer's default
            // mode. Any other value is written untrimmed.
            if (altitudemode.Trim() != "")
            {
                sb.Append("<Placemark><name>");
                sb.Append(name);
                sb.Append("</name><description>");
                sb.Append(description);
                sb.Append("</description><styleUrl>");
                sb.Append(styleurl);
                sb.Append("</styleUrl><LineString><tessellate>1</tessellate><altitudeMode>");
                sb.Append(altitudemode);
                sb.Append("</altitudeMode><coordinates>");
                sb.Append(coordinates);
                sb.Append("</coordinates></LineString></Placemark>");
            }
            else
            {
                sb.Append("<Placemark><name>");
                sb.Append(name);
                sb.Append("</name><description>");
                sb.Append(description);
                sb.Append("</description><styleUrl>");
                sb.Append(styleurl);
                sb.Append("</styleUrl><LineString><tessellate>1</tessellate>");
                sb.Append("<coordinates>");
                sb.Append(coordinates);
                sb.Append("</coordinates></LineString></Placemark>");
            }
            return sb.ToString();
        }

        /// <summary>
        /// 创建stylemap的正常和高亮状态
        /// </summary>
        /// <param name="id"></param>
        public string creatzdyiconfrom(string id)
        {
            // Example: id "a" yields <StyleMap id="a">, whose normal pair points to #a正常 and
            // highlight pair to #a高亮. Styles with exactly those ids must exist in the same
            // document; creatpointarraystyle and creatlinearraystyle supply them.
            StringBuilder sb = new StringBuilder();
            sb.Append(iconhead);
            sb.Append(id);
            sb.Append(iconnormalhead);
            sb.Append(id);
            sb.Append("正常");
            sb.Append(iconunnormalhead);
            sb.Append(id);
            sb.Append("高亮");
            sb.Append(iconend);
            return sb.ToString();
        }

        /// <summary>
        /// 创建自定义的PlaceMark的样式
        /// </summary>
        /// <param name="id">id</param>
        /// <param name="iconcolor">图标颜色</param>
        /// <param name="iconsize">图标大小</param>
        /// <param name="iconsrc">图标资源</param>
        /// <param name="icontxtcolor">文字颜色</param>
        /// <param name="iconnamesize">文字大小</param>
        /// <returns></returns>
        public string creatzdyplacemarkstyle(string id, string iconcolor, string iconsize, string iconsrc
            , string icontxtcolor, string iconnamesize)
        {
            // The literal "</color><scale>" is the same text as conscale and conplacenamescale.
            // The first scale sizes the icon and the second sizes the label, so the two are set
            // independently.
            StringBuilder sb = new StringBuilder();
            sb.Append("<Style id=\"");
            sb.Append(id);
            sb.Append(concolor);
            sb.Append(iconcolor);
            sb.Append("</color><scale>");
            sb.Append(iconsize);
            sb.Append(coniconhref);
            sb.Append(iconsrc);
            sb.Append(connamecolor);
            sb.Append(icontxtcolor);
            sb.Append("</color><scale>");
            sb.Append(iconnamesize);
            sb.Append(conplacemarkend);
            return sb.ToString();
        }

        /// <summary>
        /// 创建完整的点样式数组串
        /// </summary>
        /// <param name="id">ID</param>
        /// <param name="iconcolor">颜色</param>
        /// <param name="iconsize">图标大小</param>
        /// <param name="iconsrc">图标网址</param>
        /// <param name="icontxtcolor">图标文字颜色</param>
        /// <param name="iconnamesize">图片文字大小</param>
        /// <param name="iconcolor1">图标颜色</param>
        /// <param name="iconsize1"></param>
        /// <param name="iconsrc1"></param>
        /// <param name="icontxtcolor1"></param>
        /// <param name="iconnamesize1"></param>
        /// <returns></returns>
        public string creatpointarraystyle(string id, string iconcolor, string iconsize, string iconsrc
            , string icontxtcolor, string iconnamesize, string iconcolor1, string iconsize1, string iconsrc1
            , string icontxtcolor1, string iconnamesize1)
        {
            // Emits two Style elements followed by the StyleMap that pairs them, and placemarks
            // reference the map as "#" plus id. Example: id "p" gives Styles p正常 and p高亮 and
            // StyleMap p. The suffixes added here must match the ones creatzdyiconfrom writes, or
            // the highlight and normal links point at nothing.
            string zc = creatzdyplacemarkstyle(id + "正常", iconcolor, iconsize, iconsrc, icontxtcolor, iconnamesize);
            string gl = creatzdyplacemarkstyle(id + "高亮", iconcolor1, iconsize1, iconsrc1, icontxtcolor1, iconnamesize1);
            string zt = creatzdyiconfrom(id);
            StringBuilder sb = new StringBuilder();
            sb.Append(zc);
            sb.Append(gl);
            sb.Append(zt);
            return sb.ToString();
        }

        #endregion

        #region 创建简单的stylemap

        public string creaticonstyle(string id, string url)
        {
            // Builds an icon-only style with a fixed scale. It has no StyleMap, so hovering shows
            // no separate highlight look.
            StringBuilder sb = new StringBuilder();
            sb.Append(yst);
            sb.Append(id);
            sb.Append(yszj);
            sb.Append(url);
            sb.Append(ysw);
            return sb.ToString();
        }

        #endregion

        #region 创建线的样式

        public string creatzdylinestyle(string id, string linecolor, string linewidth)
        {
            // Builds a line-only style with no IconStyle, so a point referencing this id keeps the
            // default icon.
            StringBuilder sb = new StringBuilder();
            sb.Append("<Style id=\"");
            sb.Append(id);
            sb.Append(lineconcolor);
            sb.Append(linecolor);
            sb.Append(lineconwidth);
            sb.Append(linewidth);
            sb.Append(linestyleend);
            return sb.ToString();
        }

        public string creatlinearraystyle(string id, string linecolor, string linewidth, string linecolor1
            , string linewidth1)
        {
            // Uses the same normal and highlight scheme as creatpointarraystyle, but with line
            // styles. Example: id "r" with widths "2" and "4" gives a line that thickens from 2 to
            // 4 pixels when highlighted.
            string zc = creatzdylinestyle(id + "正常", linecolor, linewidth);
            string gl = creatzdylinestyle(id + "高亮", linecolor1, linewidth1);
            string zt = creatzdyiconfrom(id);
            StringBuilder sb = new StringBuilder();
            sb.Append(zc);
            sb.Append(gl);
            sb.Append(zt);
            return sb.ToString();
        }

        #endregion

        #region 创建多边形样式

        public string creatpolygonStyle(string id, string linecolor, string linewidth,string polystylecolor)
        {
            // In the verbatim string each doubled quote emits one quote character. The PolyStyle
            // colour sets the fill in aabbggrr form, so a low alpha byte gives a see-through fill
            // while the outline keeps its own colour.
            return string.Format(@"<Style id=""{0}""><LineStyle><color>{1}</color><width>{2}</width></LineStyle><PolyStyle><color>{3}</color></PolyStyle></Style>"
                , id, linecolor, linewidth, polystylecolor);
        }

        public string creatpolygonplacemark(string pname, string pdesc, string styleurl, string altmode, string coordnates)
        {
            // Unlike the point and line methods, this one prepends '#' to styleurl, so pass the
            // bare id. extrude 1 draws walls down to the ground for raised rings. The coordinates
            // must form a closed ring whose last tuple repeats the first.
            return string.Format(@"<Placemark><name>{0}</name><description>{1}</description><styleUrl>#{2}</styleUrl><Polygon><extrude>1</extrude><tessellate>1</tessellate><altitudeMode>{3}</altitudeMode><outerBoundaryIs><LinearRing><coordinates>{4}</coordinates></LinearRing></outerBoundaryIs></Polygon></Placemark>"
                , pname, pdesc, styleurl, altmode, coordnates);
        }
        #endregion
    }
}
