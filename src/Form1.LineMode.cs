/*
 * Declares a line mode enumeration nested privately inside the partial Form1 class.
 */
using System.Windows.Forms;

using Excel = Microsoft.Office.Interop.Excel;
using Microsoft.Office.Interop.Excel;

using System.Windows.Forms;

using System.Data.OleDb;


using System.Net.Mail;



using System.Management;




using System.Data.SqlClient;


using System.Threading;//多线程









using System.Security.Cryptography;










using Ionic.Zip;

using System.Data.SqlClient;  //sql server ADO.NET





namespace EXCEL转KML高级模式通用版本改版
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Being private and nested, it is usable only inside Form1, across all its partial files.
        /// </summary>
        private enum LineMode
        {
            /// <summary>
            /// Members take default values 0, 1 and 2 in order, so an unassigned LineMode field
            /// holds this one.
            /// </summary>
            clampToSeaFloor,
            relativeToGround,
            relativeToSeaFloor
        }
    }
}
