/*
 * Saves the form's settings to INI files, loads them back, and handles the colour and icon pickers
 * whose values those files hold. savetoini first writes fixed entries: button back colours as ARGB
 * integers, radio states, icon paths and column headers. It then walks the control tree
 * recursively and writes NumericUpDown, ComboBox, TextBox, CheckedListBox and CheckBox values
 * keyed by control name. readfromini reverses this and rebuilds combo and checked-list items from
 * the saved column names before restoring selections. readfrominiOnlyChecked restores values onto
 * the items already on the form, and the colour handlers keep their choice in a button's
 * BackColor, which is where savetoini reads it.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;

using System.IO;
using System.Windows.Forms;
using ICSharpCode.SharpZipLib.Zip;

using 读取EXCEL;
using KMLPOINTDIALOG;







using System.Linq;

using Ionic.Zip;
using System.Diagnostics.Eventing.Reader;



using System.Net.Sockets;
using System.IO.Compression;

using System.Security.Cryptography.X509Certificates;



using NPOI.HSSF.UserModel;
using NPOI.HPSF;
using NPOI.POIFS.FileSystem;
using NPOI.HSSF.Util;
using NPOI.SS.UserModel;
using NPOI.SS.Util;



using System.Security.Cryptography;
using NPOI.XSSF.UserModel;
using System.Xml.XPath;
using System.Xml.Serialization;

namespace EXCEL转KML高级模式通用版本改版
{


    public partial class Form1 : Form
    {

        /// <summary>
        /// Writes into iniFilePath while walking cls, and calls itself for each child that has
        /// children of its own. Every call, including each recursive one, first repeats the fixed
        /// colour, radio, icon and column writes. Those keys are therefore written once per
        /// container level, each time with the same values.
        /// </summary>
        public void savetoini(Control cls, string iniFilePath)
        {
            INIClass myini = new INIClass(iniFilePath);


                // Colours are stored as the signed ARGB integer, e.g. opaque red (0xFFFF0000)
                // gives -65536, which the readers turn back into a colour with Color.FromArgb.
                myini.IniWriteValue("color", this.NormalIconColorButton8.Name, this.NormalIconColorButton8.BackColor.ToArgb().ToString());
                myini.IniWriteValue("color", this.NormalLabelColorbutton8.Name, this.NormalLabelColorbutton8.BackColor.ToArgb().ToString());
                myini.IniWriteValue("color", this.HiglightLabelColorbutton.Name, this.HiglightLabelColorbutton.BackColor.ToArgb().ToString());
                myini.IniWriteValue("color", this.HiglightIconColorButton.Name, this.HiglightIconColorButton.BackColor.ToArgb().ToString());

                myini.IniWriteValue("color", this.NormalLineColorButton8.Name, this.NormalLineColorButton8.BackColor.ToArgb().ToString());
                myini.IniWriteValue("color", this.HighLightLineColorbutton9.Name, this.HighLightLineColorbutton9.BackColor.ToArgb().ToString());

                myini.IniWriteValue("color", this.button20.Name, this.button20.BackColor.ToArgb().ToString());
                myini.IniWriteValue("color", this.button21.Name, this.button21.BackColor.ToArgb().ToString());
                myini.IniWriteValue("color", this.button22.Name, this.button22.BackColor.ToArgb().ToString());
                myini.IniWriteValue("color", this.button23.Name, this.button23.BackColor.ToArgb().ToString());
                myini.IniWriteValue("color", this.button24.Name, this.button24.BackColor.ToArgb().ToString());
                myini.IniWriteValue("color", this.button25.Name, this.button25.BackColor.ToArgb().ToString());
                myini.IniWriteValue("color", this.button26.Name, this.button26.BackColor.ToArgb().ToString());

                myini.IniWriteValue("color", this.pfillcolorbutton20.Name, this.pfillcolorbutton20.BackColor.ToArgb().ToString());
                myini.IniWriteValue("color", this.outerlinecolorbutton21.Name, this.outerlinecolorbutton21.BackColor.ToArgb().ToString());



            // bool.ToString yields "True" or "False" with a capital letter, which is the exact
            // text the readers compare against; check boxes further down are written in lowercase
            // instead.
            myini.IniWriteValue("radiobutton", this.InSameColumnradioButton.Name, this.InSameColumnradioButton.Checked.ToString());
            myini.IniWriteValue("radiobutton", this.InSameRowradioButton2.Name, this.InSameRowradioButton2.Checked.ToString());
            myini.IniWriteValue("radiobutton", this.radioButton1isinsamexls.Name, this.radioButton1isinsamexls.Checked.ToString());
            myini.IniWriteValue("radiobutton", this.InSameColumnradioButtonAndName.Name, this.InSameColumnradioButtonAndName.Checked.ToString());
            myini.IniWriteValue("radiobutton", this.radioButton1.Name, this.radioButton1.Checked.ToString());

            myini.IniWriteValue("radiobutton", this.rbDMSLikeDStyle.Name, this.rbDMSLikeDStyle.Checked.ToString());
            myini.IniWriteValue("radiobutton", this.rB_dmsStyle.Name, this.rB_dmsStyle.Checked.ToString());
            myini.IniWriteValue("radiobutton", this.rb_dfmne.Name, this.rb_dfmne.Checked.ToString());
            
            

            // The icon's full path lives in the image's Tag; both BackgroundImage and its Tag must
            // be non-null here, or ToString throws.
            myini.IniWriteValue("normalicon", "tag", this.NormalIcon.BackgroundImage.Tag.ToString());
            myini.IniWriteValue("higlighticon", "tag", this.HiglightIcon.BackgroundImage.Tag.ToString());

            // Header names go under keys 0, 1, 2 and so on; the two readers in this file rebuild
            // items from the comboxtext section instead of this one.
            for (int i = 0; i < DatagridViewHeadText.Count; i++)
            {
                myini.IniWriteValue("datacolumn", i.ToString(), DatagridViewHeadText[i].ToString());

            }

            // On reading, this count becomes columncount, which bounds how many comboxtext entries
            // are reloaded into every combo box and checked list box.
            myini.IniWriteValue("datacolumncount", "count", this.LongitudeColumncomboBox1.Items.Count.ToString());

            foreach (Control ctr in cls.Controls)
            {
                // NumericUpDown is tested in this branch because it hosts child controls of its
                // own, so HasChildren is true for it.
                if (ctr.HasChildren)
                {
                    savetoini(ctr, iniFilePath);
                    if (ctr.GetType() == typeof(NumericUpDown))
                    {
                        NumericUpDown temp = ctr as NumericUpDown;
                        myini.IniWriteValue("numberupdow", temp.Name, temp.Value.ToString());

                    }

                }
                else
                {
                    // GetType() == typeof(...) matches the exact type only, so a control derived
                    // from NumericUpDown, ComboBox, TextBox, CheckedListBox or CheckBox is not
                    // saved.
                    if (ctr.GetType() == typeof(NumericUpDown))
                    {
                        NumericUpDown temp = ctr as NumericUpDown;

                        myini.IniWriteValue("numberupdow", temp.Name, temp.Value.ToString());

                    }
                    if (ctr.GetType() == typeof(ComboBox))
                    {
                        ComboBox temp = ctr as ComboBox;
                        // A combo showing the placeholder "未选定" is saved as -1, which both readers
                        // treat as no selection to restore.
                        if (temp.Text != "未选定")
                        {
                            myini.IniWriteValue("combox", temp.Name, temp.SelectedIndex.ToString());

                        }
                        else
                        {
                            myini.IniWriteValue("combox", temp.Name, "-1");
                        }
                       

                        // Only the longitude combo's item texts are written, under comboxtext
                        // 0..n-1; readfromini later fills every column combo and checked list from
                        // them, so all those lists are rebuilt with the longitude combo's items.
                        if (temp == this.LongitudeColumncomboBox1)
                        {
                            
                    myini.IniWriteValue("comboxcount", "count", temp.Items.Count.ToString());


                            for (int k = 0; k < temp.Items.Count; k++)
                            {
                                myini.IniWriteValue("comboxtext", k.ToString(), temp.Items[k].ToString());
                            }
                        }

                    }
                    if (ctr.GetType() == typeof(TextBox))
                    {
                        TextBox temp = ctr as TextBox;
                        myini.IniWriteValue("textbox", temp.Name, temp.Text);
                    }
                    if (ctr.GetType() == typeof(CheckedListBox))
                    {
                        // Checked indices are joined with a trailing comma, e.g. items 0 and 2
                        // checked gives "0,2,"; with nothing checked the stored value is empty.
                        string ts = "";
                        CheckedListBox temp = ctr as CheckedListBox;
                        for (int i = 0; i < temp.Items.Count; i++)
                        {
                            if (temp.GetItemChecked(i) == true)
                            {
                                ts = ts + i.ToString() + ",";

                            }
                        }

                        myini.IniWriteValue("checkedlistbox", temp.Name, ts.ToString());

                    }
                    // Written in lowercase to match the "true" comparison in both readers.
                    if (ctr.GetType() == typeof(CheckBox))
                    {
                        CheckBox temp = ctr as CheckBox;                        
                        if (temp.Checked == true)
                        {
                            myini.IniWriteValue("checkbox", temp.Name, "true");
                        }
                        else
                        {
                            myini.IniWriteValue("checkbox", temp.Name, "false");
                        }
                    }


                }



            }



        }
        /// <summary>
        /// Full restore from the file. Every colour key must hold an integer, and both icon tags
        /// must contain at least two path parts, because Convert.ToInt32 and the array indexing run
        /// unchecked. Like savetoini, it repeats these fixed reads at each recursive level,
        /// including reloading both icon images, before walking cls's children.
        /// </summary>
        public void readfromini(Control cls, string iniFilePath1)
        {
            INIClass myini = new INIClass(iniFilePath1);


            this.NormalIconColorButton8.BackColor = System.Drawing.Color.FromArgb(Convert.ToInt32(myini.IniReadValue("color", this.NormalIconColorButton8.Name)));
            this.NormalLabelColorbutton8.BackColor = System.Drawing.Color.FromArgb(Convert.ToInt32(myini.IniReadValue("color", this.NormalLabelColorbutton8.Name)));
            this.HiglightLabelColorbutton.BackColor = System.Drawing.Color.FromArgb(Convert.ToInt32(myini.IniReadValue("color", this.HiglightLabelColorbutton.Name)));
            this.HiglightIconColorButton.BackColor = System.Drawing.Color.FromArgb(Convert.ToInt32(myini.IniReadValue("color", this.HiglightIconColorButton.Name)));

            this.NormalLineColorButton8.BackColor = System.Drawing.Color.FromArgb(Convert.ToInt32(myini.IniReadValue("color", this.NormalLineColorButton8.Name)));
            this.HighLightLineColorbutton9.BackColor = System.Drawing.Color.FromArgb(Convert.ToInt32(myini.IniReadValue("color", this.HighLightLineColorbutton9.Name)));


            this.pfillcolorbutton20.BackColor = System.Drawing.Color.FromArgb(Convert.ToInt32(myini.IniReadValue("color", this.pfillcolorbutton20.Name)));
            this.outerlinecolorbutton21.BackColor = System.Drawing.Color.FromArgb(Convert.ToInt32(myini.IniReadValue("color", this.outerlinecolorbutton21.Name)));
            this.button20.BackColor = System.Drawing.Color.FromArgb(Convert.ToInt32(myini.IniReadValue("color", this.button20.Name)));
            this.button21.BackColor = System.Drawing.Color.FromArgb(Convert.ToInt32(myini.IniReadValue("color", this.button21.Name)));
            this.button22.BackColor = System.Drawing.Color.FromArgb(Convert.ToInt32(myini.IniReadValue("color", this.button22.Name)));
            this.button23.BackColor = System.Drawing.Color.FromArgb(Convert.ToInt32(myini.IniReadValue("color", this.button23.Name)));
            this.button24.BackColor = System.Drawing.Color.FromArgb(Convert.ToInt32(myini.IniReadValue("color", this.button24.Name)));
            this.button25.BackColor = System.Drawing.Color.FromArgb(Convert.ToInt32(myini.IniReadValue("color", this.button25.Name)));
            this.button26.BackColor = System.Drawing.Color.FromArgb(Convert.ToInt32(myini.IniReadValue("color", this.button26.Name)));


            // The stored path is split on either slash, and only its last two parts (folder and
            // file) are kept and rebased under the program's 图标 folder. For example,
            // D:\old\图标\pins\red.png becomes StartupPath\图标\pins\red.png.
            string[] a = myini.IniReadValue("normalicon", "tag").Split('\\', '/');
            this.NormalIcon.BackgroundImage = Image.FromFile(Path.Combine(Application.StartupPath, "图标", a[a.Length - 2], a[a.Length - 1]));
            string[] b = myini.IniReadValue("higlighticon", "tag").Split('\\', '/');
            this.HiglightIcon.BackgroundImage = Image.FromFile(Path.Combine(Application.StartupPath, "图标", b[b.Length - 2], b[b.Length - 1]));
            // Rewriting Tag to the rebased path means a later save stores the path that was
            // actually loaded.
            this.NormalIcon.BackgroundImage.Tag = (Path.Combine(Application.StartupPath, "图标", a[a.Length - 2], a[a.Length - 1]));
            this.HiglightIcon.BackgroundImage.Tag = (Path.Combine(Application.StartupPath, "图标", b[b.Length - 2], b[b.Length - 1]));
           
            // columncount drives the item rebuild below; a count of 0 leaves every rebuilt combo
            // and checked list empty.
            columncount = Convert.ToInt32(myini.IniReadValue("datacolumncount", "count"));
        
            foreach (Control ctr in cls.Controls)
            {
                if (ctr.HasChildren)
                {
                    readfromini(ctr, iniFilePath1);

                    if (ctr.GetType() == typeof(NumericUpDown))
                    {
                        NumericUpDown temp = ctr as NumericUpDown;

                        if (myini.IniReadValue("numberupdow", temp.Name).Trim() != "")
                        {
                            temp.Value = Convert.ToDecimal(myini.IniReadValue("numberupdow", temp.Name));
                        }
                    }




                }
                else
                {

                    if (ctr.GetType() == typeof(ComboBox))
                    {
                        ComboBox temp = ctr as ComboBox;
                        // Items are cleared and refilled for every combo box without children, so
                        // any items set in the designer are replaced by the saved column names.
                        temp.Items.Clear();
                        for (int j = 0; j < columncount; j++)
                        {

                            // The three mode combos get the five KML altitude-mode names instead.
                            // Because the clear-then-add runs on every pass of the j loop, they
                            // end with exactly five items when columncount is at least 1. They
                            // stay empty when it is 0.
                            if (temp.Name != "LineModecomboBox1" 
                                && temp.Name != "polygonHeightModecomboBox1"
                                && temp.Name != "comboBox2"
                                )
                            {
                                temp.Items.Add(myini.IniReadValue("comboxtext", j.ToString()));
                            }
                            else
                            {
                                temp.Items.Clear();
                                string[] templinemode = new string[] { "clampToGround", 

                                    "relativeToSeaFloor", 
                                    "clampToSeaFloor", 
                                    "relativeToGround", 
                                    "absolute" };
                                foreach (string tempss in templinemode)
                                {
                                    temp.Items.Add(tempss);
                                }
                            }

                        }
                        // A selection is restored only when the list has two or more items, and
                        // the stored index must be below the rebuilt item count for the
                        // SelectedIndex assignment to succeed.
                        if (temp.Items.Count > 1)
                        {
                            if (myini.IniReadValue("combox", temp.Name) != "-1" && myini.IniReadValue("combox", temp.Name).Trim() != "")
                            {
                                temp.SelectedIndex = Convert.ToInt32(myini.IniReadValue("combox", temp.Name));
                            }
                            else if (temp.Text != "")//-1 是保存时的"未选定"；Items.Clear() 后框里还留着旧的文字
                            {
                                temp.Text = "未选定";
                            }
                        }
                    }
                    if (ctr.GetType() == typeof(TextBox))
                    {
                        TextBox temp = ctr as TextBox;
                        temp.Text = myini.IniReadValue("textbox", temp.Name);
                    }
                    if (ctr.GetType() == typeof(CheckedListBox))
                    {
                        CheckedListBox temp = ctr as CheckedListBox;
                        // Rebuilding the items leaves every entry unchecked, so after this only
                        // the saved indices end up ticked.
                        temp.Items.Clear();
                        for (int j = 0; j < columncount; j++)
                        {
                            temp.Items.Add(myini.IniReadValue("comboxtext", j.ToString()));
                        }
                        string[] sss = null;
                        // Split keeps the empty piece after the trailing comma, e.g. "0,2," gives
                        // "0", "2" and "", and the empty piece matches no index.
                        sss = myini.IniReadValue("checkedlistbox", temp.Name).Split(',');


                        for (int i = 0; i < temp.Items.Count; i++)
                        {
                            if (sss.Contains(i.ToString()))                             
                            {
                                temp.SetItemChecked(i, true);
                            }

                        }

                    }
                    if (ctr.GetType() == typeof(CheckBox))
                    {
                        CheckBox temp = ctr as CheckBox;
                        // Anything other than lowercase "true", including a missing key, leaves
                        // the box unchecked.
                        if (myini.IniReadValue("checkbox", temp.Name) == "true")
                        {
                            temp.Checked = true;
                        }
                        else
                        {
                            temp.Checked = false;
                        }
                    }


                }



            }


            // Radio buttons are set by name after the control walk, each compared against the
            // capitalised "True" that bool.ToString wrote.
            if (myini.IniReadValue("radiobutton", this.InSameColumnradioButton.Name) == "True")
            {
                this.InSameColumnradioButton.Checked = true;
            }
            else
            {
                this.InSameColumnradioButton.Checked = false;
            }
            if (myini.IniReadValue("radiobutton", this.InSameRowradioButton2.Name) == "True")
            {
                this.InSameRowradioButton2.Checked = true;
            }
            else
            {
                this.InSameRowradioButton2.Checked = false;
            }


            if (myini.IniReadValue("radiobutton", this.InSameColumnradioButton.Name) == "True")
            {
                this.InSameColumnradioButton.Checked = true;
            }
            else
            {
                this.InSameColumnradioButton.Checked = false;
            }

            if (myini.IniReadValue("radiobutton", this.radioButton1isinsamexls.Name) == "True")
            {
                this.radioButton1isinsamexls.Checked = true;
            }
            else
            {
                this.radioButton1isinsamexls.Checked = false;
            }
            if (myini.IniReadValue("radiobutton", this.InSameColumnradioButtonAndName.Name) == "True")
            {
                this.InSameColumnradioButtonAndName.Checked = true;
            }
            else
            {
                this.InSameColumnradioButtonAndName.Checked = false;
            }
            if (myini.IniReadValue("radiobutton", this.radioButton1.Name) == "True")
            {
                this.radioButton1.Checked = true;
            }
            else
            {
                this.radioButton1.Checked = false;
            }

            if (myini.IniReadValue("radiobutton", this.rbDMSLikeDStyle.Name) == "True")
            {
                this.rbDMSLikeDStyle.Checked = true;
            }
            else
            {
                this.rbDMSLikeDStyle.Checked = false;
            }
            if (myini.IniReadValue("radiobutton", this.rB_dmsStyle.Name) == "True")
            {
                this.rB_dmsStyle.Checked = true;
            }
            else
            {
                this.rB_dmsStyle.Checked = false;
            }
            if (myini.IniReadValue("radiobutton", this.rb_dfmne.Name) == "True")
            {
                this.rb_dfmne.Checked = true;
            }
            else
            {
                this.rb_dfmne.Checked = false;
            }


            // This runs after the walk, so when the default-model box is checked this path
            // replaces whatever the text box received from the file.
            if (this.chkboxModelDefault.Checked)
            {
                this.ShareModePathtextBox2.Text = Application.StartupPath + Path.DirectorySeparatorChar.ToString() + "model" + Path.DirectorySeparatorChar.ToString() + "SUPreview2.dae";


            }



        }


        /// <summary>
        /// Restores values onto the lists already on the form instead of rebuilding them, so stored
        /// combo and checked-list indices refer to the current items. Unlike readfromini it also
        /// restores RadioButton controls during the walk, and it skips the IconInnerTextColumns
        /// checked list. The same colour and icon preconditions apply, and the fixed reads repeat
        /// at each recursive level.
        /// </summary>
        public void readfrominiOnlyChecked(Control cls, string iniFilePath1)
        {
            INIClass myini = new INIClass(iniFilePath1);

             this.NormalIconColorButton8.BackColor = System.Drawing.Color.FromArgb(Convert.ToInt32(myini.IniReadValue("color", this.NormalIconColorButton8.Name)));
            this.NormalLabelColorbutton8.BackColor = System.Drawing.Color.FromArgb(Convert.ToInt32(myini.IniReadValue("color", this.NormalLabelColorbutton8.Name)));
            this.HiglightLabelColorbutton.BackColor = System.Drawing.Color.FromArgb(Convert.ToInt32(myini.IniReadValue("color", this.HiglightLabelColorbutton.Name)));
            this.HiglightIconColorButton.BackColor = System.Drawing.Color.FromArgb(Convert.ToInt32(myini.IniReadValue("color", this.HiglightIconColorButton.Name)));

            this.NormalLineColorButton8.BackColor = System.Drawing.Color.FromArgb(Convert.ToInt32(myini.IniReadValue("color", this.NormalLineColorButton8.Name)));
            this.HighLightLineColorbutton9.BackColor = System.Drawing.Color.FromArgb(Convert.ToInt32(myini.IniReadValue("color", this.HighLightLineColorbutton9.Name)));


            this.pfillcolorbutton20.BackColor = System.Drawing.Color.FromArgb(Convert.ToInt32(myini.IniReadValue("color", this.pfillcolorbutton20.Name)));
            this.outerlinecolorbutton21.BackColor = System.Drawing.Color.FromArgb(Convert.ToInt32(myini.IniReadValue("color", this.outerlinecolorbutton21.Name)));
            this.button20.BackColor = System.Drawing.Color.FromArgb(Convert.ToInt32(myini.IniReadValue("color", this.button20.Name)));
            this.button21.BackColor = System.Drawing.Color.FromArgb(Convert.ToInt32(myini.IniReadValue("color", this.button21.Name)));
            this.button22.BackColor = System.Drawing.Color.FromArgb(Convert.ToInt32(myini.IniReadValue("color", this.button22.Name)));
            this.button23.BackColor = System.Drawing.Color.FromArgb(Convert.ToInt32(myini.IniReadValue("color", this.button23.Name)));
            this.button24.BackColor = System.Drawing.Color.FromArgb(Convert.ToInt32(myini.IniReadValue("color", this.button24.Name)));
            this.button25.BackColor = System.Drawing.Color.FromArgb(Convert.ToInt32(myini.IniReadValue("color", this.button25.Name)));
            this.button26.BackColor = System.Drawing.Color.FromArgb(Convert.ToInt32(myini.IniReadValue("color", this.button26.Name)));


            string[] a = myini.IniReadValue("normalicon", "tag").Split('\\', '/');
            // Same last-two-parts rebasing as readfromini, but the path is built by concatenating
            // literal backslashes rather than with Path.Combine.
            this.NormalIcon.BackgroundImage = Image.FromFile(Application.StartupPath + "\\图标\\" + a[a.Length - 2] + "\\" + a[a.Length - 1]);
            string[] b = myini.IniReadValue("higlighticon", "tag").Split('\\', '/');
            this.HiglightIcon.BackgroundImage = Image.FromFile(Application.StartupPath + "\\图标\\" + b[b.Length - 2] + "\\" + b[b.Length - 1]);
            this.NormalIcon.BackgroundImage.Tag = (Application.StartupPath + "\\图标\\" + a[a.Length - 2] + "\\" + a[a.Length - 1]);
            this.HiglightIcon.BackgroundImage.Tag = (Application.StartupPath + "\\图标\\" + b[b.Length - 2] + "\\" + b[b.Length - 1]);

            // columncount is refreshed here, although this method rebuilds no items with it.
            columncount = Convert.ToInt32(myini.IniReadValue("datacolumncount", "count"));

            foreach (Control ctr in cls.Controls)
            {
                if (ctr.HasChildren)
                {
                    readfrominiOnlyChecked(ctr, iniFilePath1);

                    if (ctr.GetType() == typeof(NumericUpDown))
                    {
                        NumericUpDown temp = ctr as NumericUpDown;

                        if (myini.IniReadValue("numberupdow", temp.Name).Trim() != "")
                        {
                            temp.Value = Convert.ToDecimal(myini.IniReadValue("numberupdow", temp.Name));
                        }
                    }




                }
                else
                {

                    if (ctr.GetType() == typeof(ComboBox))
                    {
                        ComboBox temp = ctr as ComboBox;
                        //只设置有多项选择时最好．
                        if (temp.Items.Count > 1)
                        {
                            // Unlike readfromini, a -1 or blank value leaves the current selection
                            // and text untouched. A stored index must still be below the current
                            // item count.
                            if (myini.IniReadValue("combox", temp.Name) != "-1" && myini.IniReadValue("combox", temp.Name).Trim() != "")
                            {
                                temp.SelectedIndex = Convert.ToInt32(myini.IniReadValue("combox", temp.Name));
                            }
                        }
                    }
                    if (ctr.GetType() == typeof(TextBox))
                    {
                        TextBox temp = ctr as TextBox;
                        temp.Text = myini.IniReadValue("textbox", temp.Name);
                    }
                    if (ctr.GetType() == typeof(CheckedListBox))
                    {
                        CheckedListBox temp = ctr as CheckedListBox;
                        string[] sss = null;

                       
                        sss = myini.IniReadValue("checkedlistbox", temp.Name).Split(',');
                        //如果不是　选择特征栏．则需要更改选项．
                        if (temp.Name != "IconInnerTextColumns")
                        {
                            // Indices are only ever set to checked, so items already ticked on the
                            // form stay ticked even when the file leaves them out.
                            for (int i = 0; i < temp.Items.Count; i++)
                            {
                                if (sss.Contains(i.ToString()))
                                {
                                    temp.SetItemChecked(i, true);
                                }

                            }
                        }
                    }
                    if (ctr.GetType() == typeof(CheckBox))
                    {
                        CheckBox temp = ctr as CheckBox;
                        if (myini.IniReadValue("checkbox", temp.Name) == "true")
                        {
                            temp.Checked = true;
                        }
                        else
                        {
                            temp.Checked = false;
                        }
                    }
                    // Radio buttons without children are restored here from "True"; with AutoCheck
                    // on, setting one to true also clears its siblings in the same container.
                    if (ctr.GetType() == typeof(RadioButton))
                    {
                        RadioButton temp = ctr as RadioButton;
                        if (myini.IniReadValue("radiobutton", temp.Name) == "True")
                        {
                            temp.Checked = true;
                        }
                        else
                        {
                            temp.Checked = false;
                        }
                    }

                }



            }

            if (this.chkboxModelDefault.Checked)
            {
                this.ShareModePathtextBox2.Text = Application.StartupPath + Path.DirectorySeparatorChar.ToString() + "model" + Path.DirectorySeparatorChar.ToString() + "SUPreview2.dae";


            }



        }


        /// <summary>
        /// Saves the whole form to an .ini file the user picks.
        /// </summary>
        private void button6_Click(object sender, EventArgs e)
        {


            this.saveFileDialog1.Filter = "INI配置文件|*.ini";
            if (this.saveFileDialog1.ShowDialog() == DialogResult.OK)
            {


                string iniFilePath = this.saveFileDialog1.FileName;


                // The extension test is case-sensitive, so "cfg.INI" becomes "cfg.INI.ini".
                if (Path.GetExtension(iniFilePath) != ".ini")
                {

                    iniFilePath = iniFilePath + ".ini";
                }

                // Deleting an existing file first means the saved file holds only what this save
                // writes, with no keys left over from an earlier save.
                if (File.Exists(iniFilePath))
                {
                    File.Delete(iniFilePath);
                    savetoini(this, iniFilePath);
                }
                else
                {
                    savetoini(this, iniFilePath);
                }



            }

            MessageBox.Show("保存设置完成");
        }

      
        /// <summary>
        /// Lets the user pick a file and runs the full restore, which rebuilds combo and
        /// checked-list items.
        /// </summary>
        public  void readINIFile()
        {


            this.openFileDialog1.Filter = "ini文件|*.ini";

            if (this.openFileDialog1.ShowDialog() == DialogResult.OK)
            {

                readfromini(this, this.openFileDialog1.FileName);
            }
        }

        /// <summary>
        /// Full restore from a known path, with no dialog.
        /// </summary>
        public void readINIFile(string inifilename)
        {

 
                readfromini(this, inifilename);


        }
        /// <summary>
        /// 只读取　选中的部分
        /// </summary>
        /// <param name="inifilename"></param>
        public  void readINIFileOnlyChecked(string inifilename)
        {
          
                readfrominiOnlyChecked(this, inifilename);
               
           
        }
       

        

        /// <summary>
        /// When cantuse is set, loading is refused with a message; otherwise this behaves like the
        /// dialog-based readINIFile.
        /// </summary>
        public void button7_Click(object sender, EventArgs e)
        {
            if (cantuse)
            {

                MessageBox.Show("限止使用此功能,注册后才能使用");

            }
            else
            {
                this.openFileDialog1.Filter = "ini文件|*.ini";

                if (this.openFileDialog1.ShowDialog() == DialogResult.OK)
                {

                    readfromini(this, this.openFileDialog1.FileName);
                }






            }



        }

        private void NormalLabelColorcomboBox1_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

       
        

        /// <summary>
        /// Opens the icon picker and hands it this form through formatest; the highlight handler
        /// uses formatest1, a different title and a different icon to disable.
        /// </summary>
        private void NormalIcon_Click(object sender, EventArgs e)
        {
            图标配制 f1 = new 图标配制();
            f1.formatest = this;
            f1.Text = "正常显示时的图标";
            f1.Show();
            // Disabling the icon stops further clicks on it from opening another picker.
            this.NormalIcon.Enabled = false;
        }

        private void HiglightIcon_Click(object sender, EventArgs e)
        {
            图标配制 f1 = new 图标配制();
            f1.formatest1 = this;

            f1.Text = "高亮显示时的图标";
            f1.Show();

            this.HiglightIcon.Enabled = false;
        }

     

        

        /// <summary>
        /// Copies ShareIconCheckedBox's state into IsShareIconMode on every change.
        /// </summary>
        private void checkBox1_CheckedChanged(object sender, EventArgs e)
        {
            if (ShareIconCheckedBox.Checked)
            {
                this.IsShareIconMode = true;

            }
            else
            {
                this.IsShareIconMode = false;

            }
        }

        /// <summary>
        /// The chosen colour is kept only as the button's BackColor, which savetoini reads;
        /// cancelling the dialog leaves the old colour in place.
        /// </summary>
        private void NormalLabelColorbutton8_Click(object sender, EventArgs e)
        {
            if (this.colorDialog1.ShowDialog() == DialogResult.OK)
            {
                this.NormalLabelColorbutton8.BackColor = this.colorDialog1.Color;
            }
        }

        /// <summary>
        /// Same pattern for the normal icon colour, sharing colorDialog1, which opens on the last
        /// colour picked by any of these handlers.
        /// </summary>
        private void NormalIconColorButton8_Click(object sender, EventArgs e)
        {
            if (this.colorDialog1.ShowDialog() == DialogResult.OK)
            {
                this.NormalIconColorButton8.BackColor = this.colorDialog1.Color;
            }
        }

        /// <summary>
        /// Same pattern for the highlighted label colour.
        /// </summary>
        private void HiglightLabelColorbutton_Click(object sender, EventArgs e)
        {
            if (this.colorDialog1.ShowDialog() == DialogResult.OK)
            {
                this.HiglightLabelColorbutton.BackColor = this.colorDialog1.Color;
            }
        }

        /// <summary>
        /// Same pattern for the highlighted icon colour.
        /// </summary>
        private void HiglightIconColorButton_Click(object sender, EventArgs e)
        {
            if (this.colorDialog1.ShowDialog() == DialogResult.OK)
            {
                this.HiglightIconColorButton.BackColor = this.colorDialog1.Color;
            }
        }

    
    }
}
