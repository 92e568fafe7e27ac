/*
 * Applies localized text from a resource set to a WinForms form at run time. ApplyUIRes reads the
 * entries for the current UI culture and treats each key as "member.Property". It sets that
 * property by reflection on the form field with that name, or sets the form's own Text when the
 * prefix is "$this". A failure on one entry is logged, and the loop goes on to the next one.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Reflection;
using System.Resources;
using System.Threading;
using System.Windows.Forms;
using NLog;

namespace FixSFCDetails
{
    /// <summary>
    /// Common工作类。
    /// </summary>
    public static class Common
    {
        /// <summary>
        /// 静态日志实例变量。
        /// </summary>
        private static readonly Logger log = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// 静态全局变量资源文件。
        /// </summary>
        public static ResourceManager LocRM = FixSFCDetails.Resx.Res.ResourceManager;

        /// <summary>
        /// 更换窗体UI中资源的值，多语言方法实现。
        /// </summary>
        /// <param name="form">窗体变量。</param>
        /// <param name="rsManager">资源变量。</param>
        public static void ApplyUIRes(Form form, ResourceManager rsManager)
        {
            ComponentResourceManager rsCmpManager = new ComponentResourceManager(form.GetType());
            // With createIfNotExists true and tryParents false, only the exact current culture's
            // resources are read, with no fallback to a parent culture.
            ResourceSet rs = rsManager.GetResourceSet(Thread.CurrentThread.CurrentUICulture, true, false);
            foreach (DictionaryEntry resource in rs)
            {
                try
                {
                    string[] kv = resource.Key.ToString().Split('.');
                    // A key without a dot, such as "Title", names no member and is skipped, while
                    // "btnOk.Text" splits into "btnOk" and "Text".
                    if (kv.Length <= 1)
                    {
                        continue;
                    }
                    // Only property names containing "text", in any case, are applied, so an entry
                    // such as "btnOk.Size" is skipped.
                    if (!kv[1].ToLower().Contains("text"))
                    {
                        continue;
                    }
                    if (kv[0] != "$this")
                    {
                        // The control is looked up as an instance field, public or not, because
                        // designer controls are declared as private fields.
                        FieldInfo fieldInfo = form.GetType().GetField(kv[0], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                        object obj = fieldInfo.GetValue(form);
                        fieldInfo.FieldType.InvokeMember(kv[1], BindingFlags.SetProperty, null, obj, new object[] { resource.Value });
                    }
                    else if (kv[0] == "$this")
                    {
                        form.Text = resource.Value.ToString();
                    }
                }
                catch (Exception e)
                {
                    // A failing entry, for example one whose prefix matches no field, is only
                    // logged, so the remaining entries are still applied.
                    log.ErrorException(e.Message, e);
                }
            }
        }
    }
}
