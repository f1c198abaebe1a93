/*
 * Starts the label-printing application by setting up UI-thread error handling and a database
 * connection string read from an XML config, then runs one of two forms. Three checks run in a
 * fixed order: a hardware probe, then a stored activation code compared against a value derived
 * from the machine, then a registry run counter for trial use. The first check that passes
 * launches MainForm and sets launchMode to 0, 1 or 2. If all three fail, the registration form
 * FrmReg runs instead. Config errors are only shown in a message box; the checks still run
 * afterwards.
 */
using System;
using System.Windows.Forms;
using Resources2;

using System.Management;
namespace Launcher
{
    class Program
    {
        //版本状态
        /// <summary>
        /// 硬件设备校验
        /// </summary>
        public static Diagnostics.HidDeviceIo Probe = new Diagnostics.HidDeviceIo();
        /// <summary>
        /// 用户版本状态
        /// </summary>
        public static int launchMode = 0;
        /// <summary>
        /// 用户次数状态
        /// </summary>
       public static int runCount = 0;
        [STAThread]
        static void Main(string[] d)
        {
            // Registered before any form runs so that unhandled exceptions on the UI thread go to
            // OnThreadException instead of ending the process.
            Application.ThreadException += new
           System.Threading.ThreadExceptionEventHandler(OnThreadException);
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            System.Xml.XmlDocument b = new System.Xml.XmlDocument();
            //打开数据库，   如果节点为空  则打开程序目录下的数据库
            try
            {
                string g = Application.StartupPath;//当前程序目录
                // If the marker file is not beside the executable, the base folder falls back to a
                // fixed subfolder under Program Files.
                if (!System.IO.File.Exists(g + StringTable.Get(47890)))
                {
                    g = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles) + StringTable.Get(47920);
                }
                b.Load(g + StringTable.Get(47950));
                // The config node's text gives the database path; an empty value falls back to a
                // file in the base folder.
                string o = b.SelectSingleNode(StringTable.Get(47980)).InnerText;
                if (o == "")
                {
                    o = g + StringTable.Get(48034);
                }
                // The path is wrapped between two fixed fragments, and the result is stored where
                // IsActivated's query will read it.
                string r = StringTable.Get(48054) + o + StringTable.Get(48148);
                Configuration.Database.connectionString = r;
            }
            catch (Exception o)
            {
                // Execution continues after this message, so the later checks run with whatever
                // connection string was set before the failure.
                Microsoft.VisualBasic.Interaction.MsgBox(o.Message, Microsoft.VisualBasic.MsgBoxStyle.Exclamation, StringTable.Get(48178));
            }
            if (IsAccessAllowed())
            {
                launchMode = 0;
                Application.Run(new LabelPrinting.MainForm());
                return;
            }
            else
            {
                //判断激活状态
                if (IsActivated())
                {
                    launchMode = 1;
                    Application.Run(new LabelPrinting.MainForm());
                    return;
                }
                else
                {
                    //判断免费使用状态状态
                    launchMode = 2;
                    #region 用户免费使用判断
                    int T=0;
                    // Returns true while trial runs remain; reading or writing the counter also
                    // happens inside this call.
                    if (CheckTrialUses(ref  T))
                    {
                        Application.Run(new LabelPrinting.MainForm());
                    }
                    else
                    {
                        // Reached when the trial is used up or the registry access failed.
                        Application.Run(new VelvoLix.FrmReg());
                    }
                    #endregion
                }
            }
        }



        static void OnThreadException(object sender, System.Threading.ThreadExceptionEventArgs ex)
        {
            string errorMsg = string.Format(StringTable.Get(48190), ex.Exception.Message);
            // Choosing Yes exits the application; choosing No returns, and the message loop keeps
            // running.
            if (MessageBox.Show(errorMsg, StringTable.Get(48236), MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
            {
                Application.Exit();
            }
        }

        /// <summary>
        /// 激活状态
        /// </summary>
        /// <returns></returns>
        static bool IsActivated()
        {
            try
            {
                string sqlstr = StringTable.Get(48248);
                System.Data.DataTable dtt = Configuration.Database.QueryTable(sqlstr, StringTable.Get(48294));
                if (dtt.Rows.Count > 0)
                {
                    // Activation holds only when the stored value equals the first 24 characters
                    // of the encoded MD5 of the machine number from VelvoLix.Codec; only the first
                    // row is checked.
                    if (dtt.Rows[0][StringTable.Get(48308)].ToString() == VelvoLix.Codec.Encode(VelvoLix.Codec.EncryptMD5(VelvoLix.Codec.getMNum())).Substring(0, 24))
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
            catch (System.Exception ex)
            {
                // Any failure, such as an unreachable database, shows the full exception and
                // counts as not activated.
                System.Windows.Forms.MessageBox.Show(ex.ToString());
                return false;
            }
        }

         /// <summary>
        /// 硬件设备校验是否通过
        /// </summary>
        public static bool IsAccessAllowed()
        {
            try
            {
                // A return of 0 from the round trip means the device answered correctly; any other
                // code fails the check.
                if (Probe.RunRandomRoundTrip() == 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (System.Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message.ToString() + StringTable.Get(48318), StringTable.Get(48374));
                return false;
            }
        }

        
        /// <summary>
        /// 修改注册表中的用户使用次数
        /// </summary>
        /// <param name="T">本次使用次数</param>
        /// <returns>还有剩余使用次数时返回true，否则返回false</returns>
        static bool CheckTrialUses(ref int T) //获取使用次数
        {
            try
            {
                #region 直接用注册表存储
                Microsoft.Win32.RegistryKey lvKey;
                lvKey = null;

                // The key is opened for writing under LocalMachine; a failure to open, read or
                // write ends in the catch below and returns false.
                lvKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(StringTable.Get(48386), true);
                //判断是否存在键
                if (lvKey.GetValue(StringTable.Get(48426)) != null)
                {
                    //存在取值
                    string pm = lvKey.GetValue(StringTable.Get(48446)).ToString();
                    string sm = VelvoLix.Codec.Decode(pm); //解密
                    // Example: a stored value that decodes to 5 sets runCount to 5, writes the
                    // encoded 6 back and sets T to 6.
                    runCount = Int32.Parse(sm); //转换int型
                    int N = runCount + 1;
                    string v = VelvoLix.Codec.Encode(N.ToString()); //加密
                    T = runCount + 1;//使用次数加1
                    lvKey.SetValue(StringTable.Get(48466), v); //注册键值
                }
                else
                {
                    //不存在
                    int M = runCount + 1;
                    string s = VelvoLix.Codec.Encode(M.ToString()); //加密
                    T = runCount + 1;//使用次数加1
                    lvKey.SetValue(StringTable.Get(48486), s);//创建键值
                }
                lvKey.Close();  

#endregion
            }
            catch (System.Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.ToString(), StringTable.Get(48506));
                return false;
            }
            // The limit tests the count read before the increment: stored 19 still runs and shows
            // run 20, stored 20 is refused, so 20 launches are allowed in all.
            if (runCount >= 20)
            {
                System.Windows.Forms.MessageBox.Show(StringTable.Get(48518), StringTable.Get(48636));
                return false;
            }
            else
            {
                System.Windows.Forms.MessageBox.Show(StringTable.Get(48648) + (runCount + 1) + StringTable.Get(48686), StringTable.Get(48692));
                return true;
            }
        }
    }
}
