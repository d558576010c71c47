/*
 * Builds the 3D-model part of a KML document from the rows of dataGridView1 and packs the model
 * files into the KMZ archive passed in. When the feature is allowed, it copies the form's column,
 * style and heading choices into shared fields and resets the lists and strings it fills. It then
 * walks the grid rows, adding one model placemark per row that has a longitude and gathering the
 * model files each placemark points to. Those files are added at the root of the zip, and the
 * placemarks are returned wrapped in a single named Folder element.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Ionic.Zip;
using Microsoft.Win32;
using Excel = Microsoft.Office.Interop.Excel;
using System.Runtime.Remoting.Channels;
using NPOI;
using NPOI.SS;
using NPOI.XSSF;
using NPOI.SS.UserModel;
using System.Diagnostics.SymbolStore;
namespace EXCEL转KML高级模式通用版本改版
{
    public partial class Form1 : Form
    {
        public string createModelWithoutXmlHeader2016616(ZipFile z)
        {
            // When cantuse is set, only a message is shown and nothing is reset, so the return
            // below wraps whatever modelcollection held from an earlier call.
            if (cantuse)
            {
                MessageBox.Show("限止使用此功能,注册后才能使用");
            }
            else
            {
                // The button is disabled here and is not re-enabled anywhere in this method.
                CreatModelButton.Enabled = false;
                
                // This value is stored only; the method does not read TablehasLonStart again.
                TablehasLonStart = Convert.ToInt32(textBox1.Text);
                // The text box holds a 1-based row number, and the row loop below subtracts one
                // more. For example, "3" gives LonLatStartRow 2, and the loop starts at grid row
                // index 1.
                LonLatStartRow = Convert.ToInt32(textBox6.Text) - 1;        
                LongitudeColumn = LongitudeColumncomboBox1.SelectedIndex;
                LatitudeColumn = LatitudeColumncomboBox1.SelectedIndex;
                //选项卡2
                NormalIconColor = NormalIconColorcomboBox7.SelectedIndex;
                NormalIconScal = NormalIconScalcomboBox6.SelectedIndex;
                NormalIconHref = NormalIconHrefcomboBox5.SelectedIndex;
                HighlightIconColor = HighlightIconColorcomboBox9.SelectedIndex;
                HighlightIconScale = HighlightIconScalecomboBox8.SelectedIndex;
                HighlightIconHref = HighlightIconHrefcomboBox4.SelectedIndex;
                NormalLabelScal = NormalLabelScalcomboBox3.SelectedIndex;
                NormalLabelColor = NormalLabelColorcomboBox1.SelectedIndex;
                HighlightLabelScale = HighlightLabelScalecomboBox10.SelectedIndex;
                HighlightLabelColor = HighlightLabelColorcomboBox11.SelectedIndex;
                NormalLineColor = NormalLineColorcomboBox13.SelectedIndex;
                NormalLineScale = NormalLineScalecomboBox12.SelectedIndex;
                HighlightLineColor = HighlightLineColorcomboBox15.SelectedIndex;
                HighlightLineScale = HightlightLineScalecomboBox14.SelectedIndex;
                //2016.12.12
                modelHeadingIndex = modelHeadingcomboBox2.SelectedIndex;
                // These three lists are refilled below from the checked items of the column list
                // boxes, so entries from a previous run do not carry over.
                pointnamearray.Clear();
                pointdescriptionarray.Clear();
                pointpicturearray.Clear();
                
                description = "";
                yyfg = "";
                kmldata = "";
                IconSyle = "";
                plackname = "";
                //2016.12.12
                modelist.Clear();
                // modelcollection is emptied so that repeated runs do not append placemarks to the
                // previous output.
                modelcollection = "";

                //2016.12.12
                if (ShareModePathtextBox2.Text == "")
                {
                    // With no path given, the model falls back to model/SUPreview2.dae under the
                    // application's startup folder. The texture files added further down are taken
                    // from that same directory.
                    ShareModePathtextBox2.Text = System.Windows.Forms.Application.StartupPath + System.IO.Path.DirectorySeparatorChar + "model" +
                        System.IO.Path.DirectorySeparatorChar + "SUPreview2.dae";
                }

                //名称列选择
               
                for (int i = 0; i < this.IconNameColumns.Items.Count; i++)
                {
                    if (this.IconNameColumns.GetItemChecked(i) == true)
                    {
                        // The position of each checked item is stored as a string, in list order,
                        // rather than the item's text.
                        pointnamearray.Add(i.ToString());
                    }
                }
                //描述列选择
               
                for (int i = 0; i < this.IconInnerTextColumns.Items.Count; i++)
                {
                    if (this.IconInnerTextColumns.GetItemChecked(i) == true)
                    {
                        pointdescriptionarray.Add(i.ToString());
                    }
                }

                for (int i = 0; i < this.IconInnerImageColumns.Items.Count; i++)
                {
                    if (this.IconInnerImageColumns.GetItemChecked(i) == true)
                    {
                        pointpicturearray.Add(i.ToString());
                    }
                }
                //路径检查

                for (int i = LonLatStartRow - 1; i < dataGridView1.RowCount; i++)
                {
                  
                        // Rows whose longitude cell is null or blank get neither a placemark nor a
                        // model file.
                        if (dataGridView1[LongitudeColumn, i].Value != null)
                        {
                            if (dataGridView1[LongitudeColumn, i].Value.ToString().Trim() != "")
                            {
                                //判断使用共享模式还是文件夹模式
                                if (isShare3dModel)
                                {
                                    //共享模式直接把模型添加到列表就行
                                    modelforldertemp = Path.GetFileName(ShareModePathtextBox2.Text);
                                    // In shared mode every row points to the same file, so
                                    // Contains keeps a single copy in modelist. A path that is
                                    // only whitespace is not queued, but a placemark is still
                                    // written for the row.
                                    if (!modelist.Contains(ShareModePathtextBox2.Text)&&ShareModePathtextBox2.Text.Trim()!="")
                                    {

                                        modelist.Add(ShareModePathtextBox2.Text);
                                    }
                                }
                                else
                                {
                                    //文件夹模式，需要判断
                                    modelforldertemp = ModelSourceFoldertextBox2.Text + "\\" +
                                                              dataGridView1[ModelColumnscomboBox1.SelectedIndex, i].Value.ToString();
                                    // In folder mode the model path is the folder joined with the
                                    // row's model cell. For example, folder D:\m and cell a.dae
                                    // queue D:\m\a.dae, but the placemark refers only to a.dae,
                                    // because the files go into the archive root. Blank cells and
                                    // paths that are already queued are not added again.
                                    if (!modelist.Contains(modelforldertemp) && dataGridView1[ModelColumnscomboBox1.SelectedIndex, i].Value.ToString().Trim() != "")
                                    {

                                        modelist.Add(modelforldertemp );
                                    }
                                    //2016.12.12
                                    modelforldertemp = Path.GetFileName(modelforldertemp);
                                }
                                

                                //2016.3.14



                                plackname = creatpointname(i);



                                // The text shown for the heading column is the placeholder when no
                                // column was chosen, and every model then gets heading "0".
                                if (modelHeadingcomboBox2.Text != "未选定")
                                {
                                    //2016.12.13判断dataGridView1[modelHeadingIndex, i].Value也有为null的情况
                                    if (dataGridView1[modelHeadingIndex, i].Value != null && dataGridView1[modelHeadingIndex, i].Value.ToString() != "")
                                    {
                                        // The heading cell's text is passed on as it stands,
                                        // without any numeric parsing.
                                        modelHeadingText = dataGridView1[modelHeadingIndex, i].Value.ToString();
                                    }
                                    else
                                    {
                                        modelHeadingText = "0";
                                    }
                                }
                                else
                                {
                                    modelHeadingText = "0";
                                }

                                // The radio buttons choose how the coordinate cells are converted.
                                // In every branch the longitude comes first and the latitude
                                // second, joined by a comma, which is the order KML coordinates
                                // use.
                                if (rB_dmsStyle.Checked)
                                {
                                    modellatlon = dmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + dmf2d(dataGridView1[LatitudeColumn, i].Value.ToString());
                                    modelcollection += km.creat3dplacemark(plackname + "模型", modelforldertemp, modellatlon,modelHeadingText);
                                }
                                else if (rb_dfmne.Checked)
                                {
                                    // The same placemark call is made here, with the two
                                    // coordinate cells converted by PTKdmf2d.
                                    modelcollection += km.creat3dplacemark(plackname + "模型", modelforldertemp,PTKdmf2d( dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + PTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()), modelHeadingText); //2016.3.13模型不需要添加风格
                                }
                                else if (rbDMSLikeDStyle.Checked)
                                {
                                    // This branch converts both coordinate cells with RTKdmf2d
                                    // instead.
                                    modelcollection += km.creat3dplacemark(plackname + "模型", modelforldertemp, RTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + RTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()), modelHeadingText);
                                }
                                else
                                {
                                    // With no format option checked, the cell texts are used
                                    // unconverted as decimal coordinates.
                                    modelcollection += km.creat3dplacemark(plackname + "模型", modelforldertemp, dataGridView1[LongitudeColumn, i].Value.ToString() + "," + dataGridView1[LatitudeColumn, i].Value.ToString(), modelHeadingText);
                                }
                            }
                        }
                    
                }


                //2016.12.12 添加调用工具箱内置的texture文件生成
                //SUPreview2.dae
                if (chkboxModelDefault.Checked)
                {
                    //调用工具箱模型文件
                    modelist.Add(Path.Combine(Path.GetDirectoryName(ShareModePathtextBox2.Text), "texture0.png"));
                    // The five texture files come from the shared model path's directory even in
                    // folder mode. They are added without a duplicate check, and this method does
                    // not check that they exist.
                    modelist.Add(Path.Combine(Path.GetDirectoryName(ShareModePathtextBox2.Text), "texture1.png"));
                    modelist.Add(Path.Combine(Path.GetDirectoryName(ShareModePathtextBox2.Text), "texture2.png"));
                    modelist.Add(Path.Combine(Path.GetDirectoryName(ShareModePathtextBox2.Text), "texture3.png"));
                    modelist.Add(Path.Combine(Path.GetDirectoryName(ShareModePathtextBox2.Text), "texture4.png"));
                }
                else
                {
                  
                }

                //2016.12.12添加模型文件到kmz文件
                IEnumerable<string> testVariable = modelist.OfType<string>();
                // An empty archive directory puts every queued file at the zip root, which matches
                // the bare file names the placemarks reference.
                z.AddFiles(testVariable, "");
                // modelist is emptied once its files are queued in the zip, so a later call starts
                // from an empty list.
                modelist.Clear();
                testVariable = modelist.OfType<string>();



            }

            // All placemarks are wrapped in one Folder named 模型. When none were generated, an
            // empty Folder is returned.
            return "<Folder><name>模型</name>" + modelcollection + "</Folder>";
            
        }
    }
}
