using System.Collections.Generic;
using System.Windows.Forms;

namespace CommonLib
{
    /// <summary>
    /// Helpers for the client's windows.
    /// </summary>
    public static class CommonFuncLib
    {
        /// <summary>
        /// Closes the windows still shown from the last session, so that a new log-in starts
        /// alone on the screen. Hidden forms, such as a manager's, stay.
        /// </summary>
        public static void ClearForms()
        {
            List<Form> lstForm = new List<Form>();
            foreach (Form form in Application.OpenForms)
            {
                if (form.Visible)
                    lstForm.Add(form);
            }
            foreach (Form form in lstForm)
                form.Close();
        }
    }
}
