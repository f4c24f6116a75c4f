using System.Collections.Generic;

namespace CommonMessageForms
{
    /// <summary>
    /// Keeps one message box per key on screen: repeated warnings of one kind do not stack.
    /// </summary>
    public class SingletoneDialog
    {
        private static readonly SingletoneDialog m_Instance = new SingletoneDialog();
        private Dictionary<string, OneBtnForm> m_lstDialog = new Dictionary<string, OneBtnForm>();

        public static SingletoneDialog Instance
        {
            get { return m_Instance; }
        }

        /// <summary>
        /// Shows the box without waiting for it. While a box of the key is open, the new one is
        /// disposed, the open one comes to the front and form is set to it.
        /// </summary>
        public void Show(ref OneBtnForm form, string strKey)
        {
            OneBtnForm shown;
            if (m_lstDialog.TryGetValue(strKey, out shown) && !shown.IsDisposed && shown.Visible)
            {
                form.Dispose();
                form = shown;
                shown.Activate();
                return;
            }

            OneBtnForm dialog = form;
            m_lstDialog[strKey] = dialog;
            dialog.FormClosed += (s, e) =>
            {
                if (m_lstDialog.TryGetValue(strKey, out shown) && shown == dialog)
                    m_lstDialog.Remove(strKey);
            };
            dialog.Show();
        }
    }
}
