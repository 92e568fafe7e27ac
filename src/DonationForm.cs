/*
 * Shows a donation window with a link button: a left click opens the link, and a right click
 * copies it to the clipboard. The tooltip is owner-drawn. The mouse-enter and right-click handlers
 * put the text into tipStr, the Popup handler measures that text to size the tip, and the Draw
 * handler paints it. Popup and Draw must use the same font and format, or the text is clipped. The
 * tooltip is only created in the Load handler, so the button handlers depend on Load having run
 * first.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using FixSFCDetailsBase.Utils;
using NLog;

namespace FixSFCDetails
{
    /// <summary>
    /// DonationForm功能实现类。
    /// </summary>
    public partial class DonationForm : Form
    {
        /// <summary>
        /// 静态日志实例变量。
        /// </summary>
        private static readonly Logger log = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// PayPal.Me链接。
        /// </summary>
        private readonly string paypal = "https://paypal.me/sampledonee?country.x=C2&locale.x=zh_XC";

        /// <summary>
        /// 提示信息字符串。
        /// </summary>
        private string tipStr = string.Empty;

        /// <summary>
        /// 提示信息变量。
        /// </summary>
        private ToolTip tip = null;

        /// <summary>
        /// DonationForm构造函数。
        /// </summary>
        public DonationForm()
        {
            //设置程序的语言版本。
            CommonUtil.SetLang(Properties.Settings.Default.Lang);
            // The language is set before InitializeComponent, whose ApplyResources calls read
            // resources for the current UI culture.
            InitializeComponent();
        }


        #region DonationForm窗体加载事件处理函数

        /// <summary>
        /// Paypal页面按钮初始化设置操作。
        /// </summary>
        /// <param name="sender">事件源。</param>
        /// <param name="e">事件。</param>
        private void DonationForm_Load(object sender, EventArgs e)
        {
            // tip stays null until Load runs, and the button handlers below use this single
            // instance.
            tip = new ToolTip();
            // Delays are in milliseconds: the tip appears after 100 ms, stays 7 s, and takes 500
            // ms to reshow when moving between controls.
            tip.AutoPopDelay = 7000;
            tip.InitialDelay = 100;
            tip.ReshowDelay = 500;
            tip.ShowAlways = true;
            // With OwnerDraw set, Draw paints the tip, so the text shown comes from tipStr.
            tip.OwnerDraw = true;
            tip.Popup += tip_Popup;
            tip.Draw += tip_Draw;
        }

        /// <summary>
        /// 工具提示绘制初始化设置操作。
        /// </summary>
        /// <param name="sender">事件源。</param>
        /// <param name="e">事件。</param>
        private void tip_Draw(object sender, DrawToolTipEventArgs e)
        {
            // The font and format match tip_Popup, so the painted text fits the size measured
            // there.
            Font tipFont = new Font("Arial", 16);
            e.DrawBackground();
            e.DrawBorder();
            StringFormat sf = StringFormat.GenericTypographic;
            // Trailing spaces are counted so that measured and drawn widths agree for lines ending
            // in spaces.
            sf.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
            e.Graphics.DrawString(tipStr, tipFont, Brushes.Black, new PointF(2f, 2f), sf);
            tipFont.Dispose();
        }

        /// <summary>
        /// 工具提示初始化设置操作。
        /// </summary>
        /// <param name="sender">事件源。</param>
        /// <param name="e">事件。</param>
        private void tip_Popup(object sender, PopupEventArgs e)
        {
            using (Graphics graphics = CreateGraphics())
            {
                StringFormat sf = StringFormat.GenericTypographic;
                sf.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
                Font popFont = new Font("Arial", 16);
                SizeF sizef = graphics.MeasureString(tipStr, popFont, PointF.Empty, sf);
                popFont.Dispose();
                // The measured size is rounded up, so 120.3 x 55.1 becomes 121 x 56, and it
                // replaces the default tooltip size.
                Size popSize = Size.Ceiling(sizef);
                e.ToolTipSize = popSize;
            }
        }

        /// <summary>
        /// 鼠标悬停处理函数。
        /// </summary>
        /// <param name="sender">鼠标悬停事件源。</param>
        /// <param name="e">事件。</param>
        private void btnPaypal_MouseHover(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// 鼠标进入处理函数。
        /// </summary>
        /// <param name="sender">鼠标进入事件源。</param>
        /// <param name="e">事件。</param>
        private void btnPaypal_MouseEnter(object sender, EventArgs e)
        {
            // Three localized lines are joined with Environment.NewLine. Rebuilding the text on
            // every entry also replaces any copy-success message left by an earlier right click.
            tipStr = Common.LocRM.GetString("PaypalTip1") + Environment.NewLine + Common.LocRM.GetString("PaypalTip2") + Environment.NewLine + Common.LocRM.GetString("PaypalTip3");
            tip.SetToolTip(btnPaypal, tipStr);
        }

        /// <summary>
        /// 鼠标单击处理函数。
        /// </summary>
        /// <param name="sender">鼠标单击事件源。</param>
        /// <param name="e">事件。</param>
        private void btnPaypal_MouseUp(object sender, MouseEventArgs e)
        {
            log.Trace("Func btnPaypal_MouseUp IN.");
            if (e.Button == MouseButtons.Left)
            {
                // A left click hands the link to Process.Start, which opens it with the system's
                // default handler.
                System.Diagnostics.Process.Start(paypal);
            }
            else if (e.Button == MouseButtons.Right)
            {
                // A right click puts the link on the clipboard and switches the tip to the
                // localized success message.
                Clipboard.Clear();
                Clipboard.SetText(paypal);
                tipStr = Common.LocRM.GetString("PayPalCopySuccess");
                tip.SetToolTip(btnPaypal, tipStr);
            }
            log.Trace("Func btnPaypal_MouseUp OUT.");
        }

        #endregion
    }
}
