/*
 * Builds the KML text for line placemarks from the rows of a data grid, with coordinate, height
 * and style columns taken from the form's combo boxes, checked lists and numeric inputs. The one
 * public method reads these settings into fields, clears its buffers, and then runs one loop for
 * each mode flag that is set. In the same-column mode each pair of adjacent rows becomes a
 * two-point segment. In the same-table mode each row's cell holds a whole coordinate list. In the
 * same-row mode each row holds a start point and an end point. Each placemark string is appended
 * to linecolcet and each style block to linestyletxt, and the call returns the styles followed by
 * the placemarks, with no XML header. Coordinate text can pass through dmf2d, PTKdmf2d or
 * RTKdmf2d, chosen by three checkboxes, and ReplaceZeroHeight fills in zero altitudes in the
 * coordinate-list mode.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using Microsoft.Office.Interop.Excel;
using NPOI.HSSF.UserModel;
using NPOI.HSSF.Util;
using NPOI.SS.UserModel;
using TestHashTables;
using 坐标转换;

using 读取EXCEL;
using DataGridViewAutoFilter;
using 矢量数据转换2012;
using 大地坐标解算基站扇区坐标生成2012;
using GeoUtils;


namespace EXCEL转KML高级模式通用版本
{
    /// <summary> 
    /// Excel表格行列分析测试 
    /// </summary> 
    public partial class Form1 : System.Windows.Forms.Form
    {
        #region 成员
        /// <summary>
        /// Parsed from textBox1 at the start of each generation call.
        /// </summary>
        public int TablehasLonStart;//数据表格的有字段标题开始行数
        /// <summary>
        /// Holds textBox6's value minus one, and every loop starts at LonLatStartRow - 1. A text
        /// value of 3 therefore gives 2 here, and the first grid row index read is 1.
        /// </summary>
        public int LonLatStartRow; //经纬度数据的的开始行数
        /// <summary>
        /// Set from a combo box's SelectedIndex and used directly as a DataGridView column index,
        /// so the combo items must list the columns in grid order. With no selection the index is
        /// -1.
        /// </summary>
        public int LongitudeColumn;    //列：经度
        public int LatitudeColumn;    //列：纬度
        /// <summary>
        /// Column indices captured from the icon and label style combo boxes. They are read in the
        /// same order as the line settings.
        /// </summary>
        public int NormalIconColor;
        public int NormalIconScal;
        public int HighlightIconColor;
        public int HighlightLabelColor;
        public int NormalIconHref;
        public int HighlightIconHref;
        public int NormalLabelScal;
        public int HighlightIconScale;
        public int NormalLabelColor;
        public int HighlightLabelScale;
        /// <summary>
        /// Index of the column whose cell holds a whole coordinate list, used by the same-table
        /// mode.
        /// </summary>
        public int LonLatColumn;
        /// <summary>
        /// Inside the generation method this field is hidden by a local variable of the same name.
        /// </summary>
        string description="";
        /// <summary>
        /// Holds one finished placemark at a time before it is appended to linecolcet.
        /// </summary>
        string kmldata="";
        /// <summary>
        /// Opening fragment of a placemark. The constants below are joined in the order name,
        /// description, style id, altitude mode, coordinates, closing tags.
        /// </summary>
        public const string conplacemarkname = "<Placemark><name>";
        public const string condescriptiontxt = "</name><description>";
        /// <summary>
        /// Added to the description when isreg is false. Only the same-table mode keeps it, and
        /// only on its first emitted row, because the other modes reset the description before
        /// building it.
        /// </summary>
        public const string advertisement = "软件作者：示例软件工作室，官方网站：http://www.samplegis.example/  示例地理信息系统,QQ群：示例软件1（群号：100000001）（群号：100000002）（群号：100000003）";
        
        /// <summary>
        /// Accumulates every placemark string produced by one call. It is reset at the start of
        /// each call.
        /// </summary>
        public string linecolcet="";
        /// <summary>
        /// Accumulates style blocks. The template-style branch also searches it with Contains to
        /// avoid adding the same style twice.
        /// </summary>
        public string linestyletxt="";
        /// <summary>
        /// The style id written after the '#' in the placemark's styleUrl.
        /// </summary>
        public string linestyleurl;
        
        /// <summary>
        /// Grid column indices for per-row line colour, width, height and altitude mode. They are
        /// used only when the matching combo box text is not "无".
        /// </summary>
        public int NormalLineColor;
        public int NormalLineScale;
        public int HighlightLineColor;
        public int HighlightLineScale;
        public int LineHight;
        public int LineHightMode;

        /// <summary>
        /// Per-row resolved values: either a form setting or the grid cell, depending on whether
        /// the matching combo box shows "无". LineHightd1 is the end-point height in the same-column
        /// mode.
        /// </summary>
        public string NormalLineColord;
        public string NormalLineScaled;
        public string HighlightLineColord;
        public string HighlightLineScaled;
        public string LineHightd;
        public string LineHightd1;
        public string LineHightModed;
        /// <summary>
        /// Closes the description and opens styleUrl. The caller appends the style id right after
        /// the '#'.
        /// </summary>
        public const string desctiptionconid="</description><styleUrl>#";
        /// <summary>
        /// Closes styleUrl and opens a tessellated LineString. The altitude-mode text is inserted
        /// after it.
        /// </summary>
        public const string conattiduemode="</styleUrl><LineString><tessellate>1</tessellate><altitudeMode>";
        public const string linemodend="</altitudeMode><coordinates>";
        /// <summary>
        /// Ends the coordinates, the LineString and the placemark. ReplaceZeroHeight's caller finds
        /// the coordinate span by looking for this constant and for linemodend.
        /// </summary>
        public const string lineplaceend="</coordinates></LineString></Placemark>";

        public int endLongitudeColumn;
        public int endLatitudeColumn;
        /// <summary>
        /// Form controls read by the generation method.
        /// </summary>
        public System.Windows.Forms.DataGridView dataGridView1;
        public System.Windows.Forms.Button button4;
        public System.Windows.Forms.ComboBox NormalIconHrefcomboBox5;
        public System.Windows.Forms.ComboBox NormalIconScalcomboBox6;
        public System.Windows.Forms.ComboBox NormalIconColorcomboBox7;
        public System.Windows.Forms.ComboBox NormalLabelScalcomboBox3;
        public System.Windows.Forms.ComboBox NormalLabelColorcomboBox1;
        public System.Windows.Forms.ComboBox HighlightIconHrefcomboBox4;
        public System.Windows.Forms.ComboBox HighlightIconScalecomboBox8;
        public System.Windows.Forms.ComboBox HighlightIconColorcomboBox9;
        public System.Windows.Forms.ComboBox HighlightLabelScalecomboBox10;
        public System.Windows.Forms.ComboBox HighlightLabelColorcomboBox11;
        public System.Windows.Forms.ComboBox HightlightLineScalecomboBox14;
        public System.Windows.Forms.ComboBox HighlightLineColorcomboBox15;
        public System.Windows.Forms.ComboBox NormalLineScalecomboBox12;
        public System.Windows.Forms.ComboBox NormalLineColorcomboBox13;
        public System.Windows.Forms.ComboBox LineModecomboBox1;
        public System.Windows.Forms.NumericUpDown LineHightNumbericUpdown;
        public System.Windows.Forms.NumericUpDown HighlighLineScalnumericUpDown8;
        public System.Windows.Forms.Button HighLightLineColorbutton9;
        public System.Windows.Forms.NumericUpDown NormalLineScalnumericUpDown6;
        public System.Windows.Forms.Button NormalLineColorButton8;
        public System.Windows.Forms.CheckedListBox IconInnerImageColumns;
        public System.Windows.Forms.CheckedListBox IconInnerTextColumns;
        public System.Windows.Forms.CheckedListBox IconNameColumns;
        public System.Windows.Forms.TextBox textBox6;
        public System.Windows.Forms.TextBox textBox1;
        public System.Windows.Forms.ComboBox LatitudeColumncomboBox1;
        public System.Windows.Forms.ComboBox LongitudeColumncomboBox1;
        public System.Windows.Forms.ComboBox LatitudeColumncomboBox2;
        public System.Windows.Forms.ComboBox LongitudeColumncomboBox2;
        public System.Windows.Forms.ComboBox comboBox1LonLatarray;
        public System.Windows.Forms.ComboBox comboBoxLineHight;
        public System.Windows.Forms.ComboBox comboBox1LineMode;
        public System.Windows.Forms.CheckBox checkBox5DMS;
        public System.Windows.Forms.CheckBox PTKcheckBox5;
        public System.Windows.Forms.CheckBox RTKcheckBox5;
        public System.Windows.Forms.ComboBox comboBoxPairStyletag;
        public System.Windows.Forms.ComboBox comboBoxNormalStyrl;
        public System.Windows.Forms.ComboBox comboBoxHightligtStyle;
        public System.Windows.Forms.ComboBox comboBoxPairStyle;
        public System.Windows.Forms.CheckBox checkBoxXmlStyle;


        /// <summary>
        /// Each list holds the indices of the checked items in a CheckedListBox, stored as strings.
        /// They are parsed back with Convert.ToInt32 and used as grid column indices.
        /// </summary>
        public ArrayList pointnamearray = new ArrayList();//用于存储名称的那一列
        public ArrayList pointdescriptionarray= new ArrayList();//用于存储描述的那一列
        public ArrayList pointpicturearray= new ArrayList();//用于存储图片的那一列

        /// <summary>
        /// Helper whose creatlinearraystyle produces the style blocks appended to linestyletxt.
        /// </summary>
        creatsimplepointarray cr = new creatsimplepointarray();
        

        #endregion
        #region 函数

        /// <summary>
        /// Reset to true on every call.
        /// </summary>
        private bool sameicon=true;//如果相同就不产生，不相就产生
        /// <summary>
        /// Mode flags. Each true flag runs its own loop, and when several are true their placemarks
        /// are concatenated in the order same-column, same-table, same-row.
        /// </summary>
        private bool isSameColumn=false;//使用同一列连线模式
        private bool isSameRow=false;    //使用同一行连线模式
        private bool isinsamexls = false;//是使用同一个数据表的模式


        /// <summary>
        /// When false, the advertisement text is seeded into the description. When cantuse is true,
        /// generation stops before doing any work.
        /// </summary>
        public bool isreg=false;//注册文件
        public bool cantuse=false;//要限制使用此功能

        /// <summary>
        /// 根据一个字段生成线路模式
        /// </summary>
        public string createlinesegment20151025noxmlheader() 
        {
            
            
               // Returning here happens before the buffers are cleared, so the caller receives
               // whatever styles and placemarks the previous call left behind.
               if (cantuse) { MessageBox.Show("限止使用此功能,注册后才能使用"); return (linestyletxt+linecolcet); }
            
               button4.Enabled = false;

               // Convert.ToInt32 throws a FormatException if either text box holds non-numeric
               // text. In that case no field below is updated.
               TablehasLonStart = Convert.ToInt32(this.textBox1.Text);
               LonLatStartRow = Convert.ToInt32(this.textBox6.Text) - 1;

               // Start and end coordinate columns. The end pair is used only by the same-row mode.
               LongitudeColumn = this.LongitudeColumncomboBox1.SelectedIndex;//第一个字段开始经度
               LatitudeColumn = this.LatitudeColumncomboBox1.SelectedIndex;//第一个字段开始纬度
               endLongitudeColumn = this.LongitudeColumncomboBox2.SelectedIndex;//第2个字段结束经度
               endLatitudeColumn = this.LatitudeColumncomboBox2.SelectedIndex;//第2个字段结束纬度
               NormalIconColor = this.NormalIconColorcomboBox7.SelectedIndex;
               NormalIconScal = this.NormalIconScalcomboBox6.SelectedIndex;
               NormalIconHref = this.NormalIconHrefcomboBox5.SelectedIndex;

               HighlightIconColor = this.HighlightIconColorcomboBox9.SelectedIndex;
               HighlightIconScale = this.HighlightIconScalecomboBox8.SelectedIndex;
               HighlightIconHref = this.HighlightIconHrefcomboBox4.SelectedIndex;

               NormalLabelScal = this.NormalLabelScalcomboBox3.SelectedIndex;
               NormalLabelColor = this.NormalLabelColorcomboBox1.SelectedIndex;

               HighlightLabelScale = this.HighlightLabelScalecomboBox10.SelectedIndex;
               HighlightLabelColor = this.HighlightLabelColorcomboBox11.SelectedIndex;
               // The line colour, width, height and mode indices are used only when the matching
               // combo text is not "无".
               NormalLineColor = NormalLineColorcomboBox13.SelectedIndex;
               NormalLineScale = NormalLineScalecomboBox12.SelectedIndex;
               HighlightLineColor = HighlightLineColorcomboBox15.SelectedIndex;
               HighlightLineScale = HightlightLineScalecomboBox14.SelectedIndex;
               LineHight = comboBoxLineHight.SelectedIndex;
               LonLatColumn = comboBox1LonLatarray.SelectedIndex;
               LineHightMode = comboBox1LineMode.SelectedIndex;


               // Clearing these lists stops column selections from a previous call from piling up.
               pointnamearray.Clear();
               pointdescriptionarray.Clear();
               pointpicturearray.Clear();
            
               // Resetting the buffers here makes each call's output independent of earlier calls.
               kmldata =  "";
               linecolcet = "";
               linestyletxt = "";
            
                sameicon=true;

            

               

                // Item index i is treated as the grid column index, so the checked-list items must
                // follow the grid's column order.
                for(int i=0;i<this.IconNameColumns.Items.Count;i++)//制作用于名称的字段数据表
                {
                    if(this.IconNameColumns.GetItemChecked(i))
                    {
                        pointnamearray.Add(i.ToString());
                    
                    }
                }
                for(int i=0;i<this.IconInnerTextColumns.Items.Count;i++)//制作用于描述的字段数据表
                {
                    if(this.IconInnerTextColumns.GetItemChecked(i))
                    {
                        pointdescriptionarray.Add(i.ToString());
                   
                    }
                }
                for(int i=0;i<this.IconInnerImageColumns.Items.Count;i++)//制作用于图片的字段数据表
                {
                    if(this.IconInnerImageColumns.GetItemChecked(i))
                    {
                        pointpicturearray.Add(i.ToString());

                    }
                }

                // A local variable that hides the description field. It is seeded with the
                // advertisement text when the copy is unregistered.
                string description="";
                if(!isreg)description+=advertisement;
                
            // Same-column mode: row i and row i+1 form one segment. All segments reference the
            // shared "lineshare" style, which is defined after the loops.
            if (isSameColumn)
            {
                // The bound keeps i+1 inside the grid. With RowCount 10, i stops at 7, so i+1
                // reaches at most 8 and index 9 is never read.
                for (int i = this.LonLatStartRow-1; i <dataGridView1.RowCount -2; i++)
                {
                    // Convert.ToString turns a null next-row cell into "", so a pair whose second
                    // point is blank or missing is skipped instead of throwing.
                    if (dataGridView1[LongitudeColumn, i].Value != null)
                     {
                         if (Convert.ToString(dataGridView1[LongitudeColumn, i+1].Value).Trim() != "" && Convert.ToString(dataGridView1[LatitudeColumn, i+1].Value).Trim() != "")
                        { 
                             // Clearing the description here drops the advertisement and the
                             // previous segment's text.
                             description = "";
                             //组成要素数据
                             //为前面选择要包含有文字的标题的字段添加到要素数据表里面去
                              for( int j=0;j<pointdescriptionarray.Count;j++)
                              {
                            

                                 // Each selected column adds "<hr>Header:value</hr>". A null
                                 // header or a null cell value in that column throws a
                                 // NullReferenceException.
                                 description+="<hr>"+dataGridView1.Columns[Convert.ToInt32(pointdescriptionarray[j])].HeaderCell.Value.ToString()+":"+dataGridView1[Convert.ToInt32(pointdescriptionarray[j]),i].Value.ToString()+"</hr>";
                              }

                             // With "无", both ends use the numeric setting. Otherwise the height
                             // column is read from row i for the start and from row i+1 for the
                             // end.
                             if (comboBoxLineHight.Text == "无")
                             {
                                 LineHightd=this.LineHightNumbericUpdown.Value.ToString();
                                 LineHightd1 = LineHightd;
                             }
                             else
                             {
                                 LineHightd = dataGridView1[LineHight, i].Value.ToString();
                                 LineHightd1 = dataGridView1[LineHight, i+1].Value.ToString();
                             }
                             // The checkbox tests form an else-if chain, so DMS wins over PTK, and
                             // PTK wins over RTK. The converted latitude and longitude feed both
                             // the distance text and the coordinates.
                             if (checkBox5DMS.Checked) 
                            {
                                 // GetDistance takes latitude before longitude for each point. Its
                                 // result is prefixed to the description with the unit 米, ahead of
                                 // the column text.
                                 description = "这条线大概长约:" + GetDistance(Convert.ToDouble(dmf2d(dataGridView1[LatitudeColumn,i].Value.ToString())), Convert.ToDouble(dmf2d(dataGridView1[LongitudeColumn,i].Value.ToString())),Convert.ToDouble(dmf2d(dataGridView1[LatitudeColumn,i+1].Value.ToString())),Convert.ToDouble(dmf2d(dataGridView1[LongitudeColumn,i+1].Value.ToString()))).ToString()+ "米"+description;
                                // KML coordinates are written longitude first: "lon,lat,height
                                // lon,lat,height". For example: 113.1,23.2,10 113.3,23.4,10.
                                kmldata =  conplacemarkname + creatpointname(i) + "到" + creatpointname(i + 1) + condescriptiontxt + description + "</description><styleUrl>#lineshare</styleUrl><LineString><tessellate>1</tessellate><altitudeMode>"+this.LineModecomboBox1.Text+linemodend+
                                    dmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + dmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + "," + LineHightd + " " +
                                    dmf2d(dataGridView1[LongitudeColumn, i + 1].Value.ToString()) + "," + dmf2d(dataGridView1[LatitudeColumn, i + 1].Value.ToString()) + "," + LineHightd1+lineplaceend ;
                                
                                }
                             else if (PTKcheckBox5.Checked)
                             {
                                 // Same as the DMS branch, but each value passes through PTKdmf2d.
                                 description = "这条线大概长约:" + GetDistance(Convert.ToDouble(PTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString())), Convert.ToDouble(PTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString())), Convert.ToDouble(PTKdmf2d(dataGridView1[LatitudeColumn, i + 1].Value.ToString())), Convert.ToDouble(PTKdmf2d(dataGridView1[LongitudeColumn, i+ 1].Value.ToString()))).ToString() + "米" + description;
                                 kmldata = conplacemarkname + creatpointname(i) + "到" + creatpointname(i + 1) + condescriptiontxt + description + "</description><styleUrl>#lineshare</styleUrl><LineString><tessellate>1</tessellate><altitudeMode>" + this.LineModecomboBox1.Text + linemodend +
                                     PTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString())  + "," + PTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + "," + LineHightd + " " +
                                    PTKdmf2d(dataGridView1[LongitudeColumn, i + 1].Value.ToString()) + "," + PTKdmf2d(dataGridView1[LatitudeColumn, i + 1].Value.ToString()) + "," + LineHightd1 + lineplaceend;

                                
                             }
                             else if (RTKcheckBox5.Checked)
                             {
                                 // Same again, with RTKdmf2d as the converter.
                                 description = "这条线大概长约:" + GetDistance(Convert.ToDouble(RTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString())), Convert.ToDouble(RTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString())), Convert.ToDouble(RTKdmf2d(dataGridView1[LatitudeColumn, i + 1].Value.ToString())), Convert.ToDouble(RTKdmf2d(dataGridView1[LongitudeColumn, i + 1].Value.ToString()))).ToString() + "米" + description;
                                 kmldata = conplacemarkname + creatpointname(i) + "到" + creatpointname(i + 1) + condescriptiontxt + description + "</description><styleUrl>#lineshare</styleUrl><LineString><tessellate>1</tessellate><altitudeMode>" + this.LineModecomboBox1.Text + linemodend +
                                     RTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + RTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + "," + LineHightd + " " +
                                    RTKdmf2d(dataGridView1[LongitudeColumn, i + 1].Value.ToString()) + "," + RTKdmf2d(dataGridView1[LatitudeColumn, i + 1].Value.ToString()) + "," + LineHightd1 + lineplaceend;
                                

                             }
                             else 
                             {
                                 description = "这条线大概长约:" + GetDistance(Convert.ToDouble(dataGridView1[LatitudeColumn,i].Value.ToString()), Convert.ToDouble(dataGridView1[LongitudeColumn,i].Value.ToString()),Convert.ToDouble(dataGridView1[LatitudeColumn,i+1].Value.ToString()),Convert.ToDouble(dataGridView1[LongitudeColumn,i+1].Value.ToString())).ToString()+ "米"+description;
                                 kmldata =  conplacemarkname + creatpointname(i) + "到" + creatpointname(i + 1) + condescriptiontxt + description + "</description><styleUrl>#lineshare</styleUrl><LineString><tessellate>1</tessellate><altitudeMode>"+this.LineModecomboBox1.Text+linemodend+
                                     dataGridView1[LongitudeColumn, i].Value.ToString() + "," + dataGridView1[LatitudeColumn, i].Value.ToString() + "," + LineHightd + " " +
                                     dataGridView1[LongitudeColumn, i + 1].Value.ToString() + "," + dataGridView1[LatitudeColumn, i + 1].Value.ToString() + "," + LineHightd1+lineplaceend ;
                                 

                        }
                             // Only pairs that passed the blank check reach this line.
                             linecolcet += kmldata;
                    
                      }
                 
                    }
               }
            }
            //使用一个单元格里面所有的经度纬度模式
            if (isinsamexls)
            {
                // Same-table mode: every row with a non-empty coordinate-list cell becomes one
                // placemark. A null cell is caught before ToString is called.
                for(int i=LonLatStartRow-1;i<dataGridView1.RowCount;i++)
                {
                    if(dataGridView1[LonLatColumn,i].Value!=null)
                          {                               
                        if (dataGridView1[LonLatColumn, i].Value.ToString().Trim()!="")
                        { 
                            //组成要素数据
                            //为前面选择要包含有文字的标题的字段添加到要素数据表里面去
                             for( int j=0;j<pointdescriptionarray.Count;j++)
                             {
                          

                                 // The description keeps growing until it is reset after the
                                 // placemark is emitted. Because of that, the first emitted row
                                 // also carries any advertisement text.
                                 description+="<hr>"+dataGridView1.Columns[Convert.ToInt32(pointdescriptionarray[j])].HeaderCell.Value.ToString()+":"+dataGridView1[Convert.ToInt32(pointdescriptionarray[j]),i].Value.ToString()+"</hr>";
                             }
                            //采用表格动态的样式 linestyletxt
                             if (NormalLineColorcomboBox13.Text == "无")//如果是无,就取设置 
                            {
                                // "无" means the colour comes from the button's background,
                                // converted by ToHexColor. Otherwise the text is taken from the
                                // row's cell.
                                NormalLineColord=this.ToHexColor(NormalLineColorButton8.BackColor).ToString();
                            }
                             else//否则就取表格
                            {
                                // A null cell in the chosen style column throws a
                                // NullReferenceException here. The same holds for the width,
                                // height and mode cells below.
                                NormalLineColord=dataGridView1[NormalLineColor,i].Value.ToString();
                            }

                             if (NormalLineScalecomboBox12.Text == "无")//如果是无,就取设置 
                            {
                                NormalLineScaled=this.NormalLineScalnumericUpDown6.Value.ToString();
                            }
                             else//否则就取表格
                            {
                                NormalLineScaled=dataGridView1[NormalLineScale,i].Value.ToString();
                            }

                             if (HighlightLineColorcomboBox15.Text == "无")//如果是无,就取设置 
                            {
                                HighlightLineColord=this.ToHexColor(HighLightLineColorbutton9.BackColor).ToString();
                            }
                             else//否则就取表格
                            {
                                HighlightLineColord=dataGridView1[HighlightLineColor,i].Value.ToString();
                            }

                             if (HightlightLineScalecomboBox14.Text == "无")//如果是无,就取设置 
                            {
                                HighlightLineScaled=this.HighlighLineScalnumericUpDown8.Value.ToString();
                            }
                             else//否则就取表格
                            {
                                HighlightLineScaled=dataGridView1[HighlightLineScale,i].Value.ToString() ;
                            }

                             // Only one height is needed in this mode. It is later used to replace
                             // zero altitudes inside the cell's coordinate list.
                             if (comboBoxLineHight.Text == "无")//如果是无,就取设置 
                             {
                                 LineHightd=this.LineHightNumbericUpdown.Value.ToString();
                             }
                             else//否则就取表格
                             {
                                 LineHightd=dataGridView1[LineHight,i].Value.ToString();
                             }
                             // Altitude mode comes either from LineModecomboBox1's text or from
                             // the row's own cell.
                             if (comboBox1LineMode.Text == "无")//如果是无,就取设置 
                             {
                                 LineHightModed = LineModecomboBox1.Text;
                             }
                             else//否则就取表格
                             {
                                 LineHightModed = dataGridView1[LineHightMode, i].Value.ToString();
                             }




                                                           
                             // Unchecked: each row gets its own generated style, with id
                             // "linestyle" + row index. Checked: the style id and the raw style
                             // XML are taken from grid columns.
                             if (!checkBoxXmlStyle.Checked)//如果没有指定线路样式=单样式文件
                             {
                               
                                 linestyleurl="linestyle"+i.ToString();                       
                                 linestyletxt += cr.creatlinearraystyle("linestyle" + i.ToString(), NormalLineColord,  NormalLineScaled,
                                    HighlightLineColord, HighlightLineScaled);
                             
                             } 
                             else//如果指定线路样式
                             {
                                 //重新计算线路样式tag                            
                                 linestyleurl = dataGridView1[comboBoxPairStyletag.SelectedIndex, i].Value.ToString();
                                 // The three style cells are each appended only if linestyletxt
                                 // does not already contain that text, so rows that share a style
                                 // emit it once. Because Contains is a substring test, text that
                                 // is already part of a longer earlier block is also skipped.
                                 if (!linestyletxt.Contains(dataGridView1[comboBoxPairStyle.SelectedIndex, i].Value.ToString()))
                                 { 
                                     linestyletxt += dataGridView1[comboBoxPairStyle.SelectedIndex, i].Value.ToString();
                                 }
                                 if (!linestyletxt.Contains(dataGridView1[comboBoxNormalStyrl.SelectedIndex, i].Value.ToString()))
                                 {
                                     linestyletxt += dataGridView1[comboBoxNormalStyrl.SelectedIndex, i].Value.ToString();
                                 }
                                 if (!linestyletxt.Contains(dataGridView1[comboBoxHightligtStyle.SelectedIndex, i].Value.ToString()))
                                 {
                                     linestyletxt += dataGridView1[comboBoxHightligtStyle.SelectedIndex, i].Value.ToString();
                                 }
                             }
                             // The order here differs from the other modes: no checkbox set, then
                             // PTK, then RTK, and DMS falls to the final else.
                             if (!checkBox5DMS.Checked && !PTKcheckBox5.Checked && !RTKcheckBox5.Checked)  //采用写表格的样式
                             {
                                 // The coordinate cell is inserted as it is, so it must already be
                                 // a KML coordinate list.
                                 kmldata =  conplacemarkname + creatpointname(i) + condescriptiontxt + description + desctiptionconid
                                     +linestyleurl + conattiduemode+
                                     LineHightModed + linemodend
                                    + dataGridView1[LonLatColumn, i].Value.ToString() + lineplaceend;
                                 

                             }
                             else if (PTKcheckBox5.Checked) 
                             {
                                 // The altitude-mode text is passed through the same converter as
                                 // the coordinate list.
                                 kmldata = conplacemarkname + creatpointname(i) + condescriptiontxt + description + desctiptionconid
                                    + linestyleurl + conattiduemode +
                                    PTKdmf2d(LineHightModed) + linemodend
                                   + PTKdmf2d(dataGridView1[LonLatColumn, i].Value.ToString()) + lineplaceend;
                                 

                             }
                             else if (RTKcheckBox5.Checked)
                             {
                                 kmldata = conplacemarkname + creatpointname(i) + condescriptiontxt + description + desctiptionconid
                                    + linestyleurl + conattiduemode +
                                    RTKdmf2d(LineHightModed) + linemodend
                                   + RTKdmf2d(dataGridView1[LonLatColumn, i].Value.ToString()) + lineplaceend;
                             
                             }
                             else 
                             {
                                 // Reached only when DMS is checked and neither PTK nor RTK is.
                                 kmldata = conplacemarkname + creatpointname(i) + condescriptiontxt + description + desctiptionconid
                                    + linestyleurl + conattiduemode +
                                    dmf2d(LineHightModed) + linemodend
                                   + dmf2d(dataGridView1[LonLatColumn, i].Value.ToString()) + lineplaceend;
                             }
                             // LastIndexOf finds the coordinate span after any earlier occurrence
                             // of these tags in the description. The span starts right after
                             // linemodend and ends at lineplaceend.
                             int coordstart = kmldata.LastIndexOf(linemodend) + linemodend.Length;
                             int coordend = kmldata.LastIndexOf(lineplaceend);
                             // Only the coordinate span is rewritten. With LineHightd "30",
                             // "113.1,23.2,0 113.3,23.4,5" becomes "113.1,23.2,30 113.3,23.4,5".
                             kmldata = kmldata.Substring(0, coordstart) + ReplaceZeroHeight(kmldata.Substring(coordstart, coordend - coordstart), LineHightd) + kmldata.Substring(coordend);


                             linecolcet += kmldata;
                             // Resetting after each placemark keeps one row's column text out of
                             // the next row.
                             description = "";
                           }
                    
                                  }
          
                      }
            }



            
             //使用同一行模式(也就是使用一行表格生成一条线路模式)
            if (isSameRow)
            {
                // Same-row mode: one placemark per row, running from the start longitude/latitude
                // columns to the end columns.
                for (int i = LonLatStartRow - 1; i < dataGridView1.RowCount; i++)
                {
                    if (dataGridView1[LongitudeColumn, i].Value != null)
                    {
                        // Only the start longitude and latitude are checked. Empty end cells are
                        // written through as they are, and null end cells throw when ToString is
                        // called.
                        if (dataGridView1[LongitudeColumn, i].Value.ToString().Trim() != "" && dataGridView1[LatitudeColumn, i].Value.ToString().Trim() != "")
                        { 
                            description = "";
                            //组成要素数据
                            //为前面选择要包含有文字的标题的字段添加到要素数据表里面去
                            for (int j = 0; j < pointdescriptionarray.Count; j++)
                            {
                                // Same "<hr>Header:value</hr>" format as the other modes, rebuilt
                                // from empty for each row.
                                description += "<hr>" + dataGridView1.Columns[Convert.ToInt32(pointdescriptionarray[j])].HeaderCell.Value.ToString() + ":" + dataGridView1[Convert.ToInt32(pointdescriptionarray[j]), i].Value.ToString() + "</hr>";
                            }

                            if (NormalLineColorcomboBox13.Text == "无")//如果是无,就取设置 
                            {
                                NormalLineColord = this.ToHexColor(NormalLineColorButton8.BackColor).ToString();
                            }
                            else//否则就取表格
                            {
                                NormalLineColord = dataGridView1[NormalLineColor, i].Value.ToString();
                            }

                            if (NormalLineScalecomboBox12.Text == "无")//如果是无,就取设置 
                            {
                                NormalLineScaled = this.NormalLineScalnumericUpDown6.Value.ToString();
                            }
                            else//否则就取表格
                            {
                                NormalLineScaled = dataGridView1[NormalLineScale, i].Value.ToString();
                            }

                            if (HighlightLineColorcomboBox15.Text == "无")//如果是无,就取设置 
                            {
                                HighlightLineColord = this.ToHexColor(HighLightLineColorbutton9.BackColor).ToString();
                            }
                            else//否则就取表格
                            {
                                HighlightLineColord = dataGridView1[HighlightLineColor, i].Value.ToString();
                            }

                            if (HightlightLineScalecomboBox14.Text == "无")//如果是无,就取设置 
                            {
                                HighlightLineScaled = this.HighlighLineScalnumericUpDown8.Value.ToString();
                            }
                            else//否则就取表格
                            {
                                HighlightLineScaled = dataGridView1[HighlightLineScale, i].Value.ToString();
                            }

                            // Both ends of the segment use this one height.
                            if (comboBoxLineHight.Text == "无")//如果是无,就取设置 
                            {
                                LineHightd = this.LineHightNumbericUpdown.Value.ToString();
                            }
                            else//否则就取表格
                            {
                                LineHightd = dataGridView1[LineHight, i].Value.ToString();
                            }

                            if (comboBox1LineMode.Text == "无")//如果是无,就取设置 
                            {
                                LineHightModed = LineModecomboBox1.Text;
                            }
                            else//否则就取表格
                            {
                                LineHightModed = dataGridView1[LineHightMode, i].Value.ToString();
                            }

                            //如果不采用文件集中书写样式模式,那样的话,每个线路数据对象都要定义可能多个样式



                            linestyletxt += cr.creatlinearraystyle("linestyle" + i.ToString(), NormalLineColord, NormalLineScaled,
                                HighlightLineColord, HighlightLineScaled);


                            // Each row's style is always generated as "linestyle" + i, and the
                            // styleUrl below uses the same id. checkBoxXmlStyle is not consulted
                            // in this mode.
                            if (!checkBox5DMS.Checked && !PTKcheckBox5.Checked && !RTKcheckBox5.Checked)
                            {
                                // Output looks like "startLon,startLat,h endLon,endLat,h" with the
                                // same h at both ends.
                                kmldata =conplacemarkname + creatpointname(i) + condescriptiontxt + description + "</description><styleUrl>#linestyle"
                                + i.ToString() +
                                conattiduemode + LineHightModed + linemodend
                                + dataGridView1[LongitudeColumn, i].Value.ToString() + "," + dataGridView1[LatitudeColumn, i].Value.ToString() + "," + LineHightd+" " + dataGridView1[endLongitudeColumn, i].Value.ToString() + 
                                "," + dataGridView1[endLatitudeColumn, i].Value.ToString() + "," + LineHightd+lineplaceend;
                            }
                            else if (RTKcheckBox5.Checked)
                            {
                                // In this mode RTK is tested before PTK, and DMS again takes the
                                // final else.
                                kmldata =conplacemarkname + creatpointname(i) + condescriptiontxt + description + "</description><styleUrl>#linestyle"
                                + i.ToString() +
                                conattiduemode + LineHightModed + linemodend
                                + RTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + RTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + "," + LineHightd+" " 
                                + RTKdmf2d(dataGridView1[endLongitudeColumn, i].Value.ToString()) + 
                                "," + RTKdmf2d(dataGridView1[endLatitudeColumn, i].Value.ToString()) + "," + LineHightd+lineplaceend;
                            }
                            
                            else if (PTKcheckBox5.Checked)
                            {
                                // PTK conversion is applied to all four coordinate values, but not
                                // to the height or the mode.
                                kmldata =conplacemarkname + creatpointname(i) + condescriptiontxt + description + "</description><styleUrl>#linestyle"
                                + i.ToString() +
                                conattiduemode + LineHightModed + linemodend
                                + PTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + PTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + "," + LineHightd+" " + PTKdmf2d(dataGridView1[endLongitudeColumn, i].Value.ToString()) + 
                                "," + PTKdmf2d(dataGridView1[endLatitudeColumn, i].Value.ToString()) + "," + LineHightd+lineplaceend;
                            }
                          
                            
                            else
                            {
                                // Reached only when DMS is checked and neither RTK nor PTK is.
                                kmldata = conplacemarkname + creatpointname(i) + condescriptiontxt + description + "</description><styleUrl>#linestyle"
                                + i.ToString() +
                                conattiduemode + LineHightModed + linemodend
                                + dmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + dmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + "," + LineHightd+" " +dmf2d(dataGridView1[endLongitudeColumn, i].Value.ToString()) +
                                "," + dmf2d(dataGridView1[endLatitudeColumn, i].Value.ToString()) + "," + LineHightd+lineplaceend;
                            }
                            
                            // Cleared after building, so the next row starts with no description
                            // text.
                            description = "";
                                                         
                             linecolcet += kmldata;
                           
                      }
                           
                    }
                }
            }

           // Defines the "lineshare" style referenced by every same-column segment, using only the
           // form's colour buttons and width inputs.
           if (isSameColumn )//如果是使用整列生成
            {
                 // This assignment replaces linestyletxt instead of appending to it. Styles
                 // collected by other modes in the same call are therefore left out of the
                 // returned text.
                 linestyletxt = cr.creatlinearraystyle("lineshare", this.ToHexColor(NormalLineColorButton8.BackColor).ToString(),
                                 this.NormalLineScalnumericUpDown6.Value.ToString(), this.ToHexColor(HighLightLineColorbutton9.BackColor),
                                 this.HighlighLineScalnumericUpDown8.Value.ToString());             
            }


            // Styles come first, then placemarks. A caller must supply the XML declaration and any
            // Document wrapper.
            return (linestyletxt+linecolcet);
               
        }

        /// <summary>
        /// Replaces the height of every "lon,lat,0" point with the given height and rejoins the
        /// points with single spaces. Two-part points and heights such as "0.0" are left unchanged.
        /// Tabs and line breaks between points collapse to single spaces, and empty input gives an
        /// empty string.
        /// </summary>
        private string ReplaceZeroHeight(string coords, string height)
        {
            string[] points = coords.Split(new char[] { ' ', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
            for (int k = 0; k < points.Length; k++)
            {
                string[] parts = points[k].Split(',');
                // Only an exact "0" after trimming counts as a zero height. A point with four or
                // more parts is also left as it is.
                if (parts.Length == 3 && parts[2].Trim() == "0")
                {
                    points[k] = parts[0] + "," + parts[1] + "," + height;
                }
            }
            return string.Join(" ", points);
        }

        #endregion
    }
}
