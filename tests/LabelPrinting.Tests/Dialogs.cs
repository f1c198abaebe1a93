using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;

namespace LabelPrinting.Tests
{
    // Answers the dialogs that the code under test opens, so that a test does not block under Xvfb: every 100 ms the open
    // modal form (or a form of the type CloseAlso, e.g. the one Application.Run shows) is recorded as
    // "Type: title: message box text" and closed with Answer; Pages counts its pictures (a print preview's pages).
    internal sealed class Dialogs : IDisposable
    {
        private static readonly FieldInfo MessageText = Type.GetType("System.Windows.Forms.MessageBox+MessageBoxForm, System.Windows.Forms")
            ?.GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
        private readonly Timer timer = new Timer { Interval = 100 };

        public readonly List<string> Seen = new List<string>();
        public Action<Form> Inspect;   // called with each form recorded in Seen, before it is closed
        public DialogResult Answer = DialogResult.OK;
        public Type CloseAlso;
        public string FileName;   // typed into the next file dialog, which is then confirmed
        public int Pages;

        public Dialogs()
        {
            this.timer.Tick += this.CloseDialog;
            this.timer.Start();
        }

        private void CloseDialog(object sender, EventArgs e)
        {
            foreach (Form form in Application.OpenForms)
            {
                if (form.Modal || form.GetType() == this.CloseAlso)
                {
                    ComboBox name = this.FileName == null || form.GetType().Namespace != "System.Windows.Forms" ? null
                        : Find<ComboBox>(form, c => c.GetType() == typeof(ComboBox) && c.DropDownStyle == ComboBoxStyle.DropDown);
                    if (name != null)
                    {
                        this.Seen.Add("FileDialog: " + form.Text);
                        name.Text = this.FileName;
                        this.FileName = null;
                        Find<Button>(form, b => b.Text.Replace("&", "") == "Save" || b.Text.Replace("&", "") == "Open").PerformClick();
                        return;
                    }
                    string text = MessageText != null && MessageText.DeclaringType.IsInstanceOfType(form) ? (string)MessageText.GetValue(form) : "";
                    this.Seen.Add(form.GetType().Name + ": " + form.Text + ": " + text);
                    this.Inspect?.Invoke(form);
                    this.Pages = 0;
                    Find<PictureBox>(form, p => ++this.Pages < 0);
                    form.DialogResult = this.Answer;
                    form.Close();
                    return;
                }
            }
        }

        private static T Find<T>(Control parent, Predicate<T> match) where T : Control
        {
            foreach (Control child in parent.Controls)
            {
                T found = child is T typed && match(typed) ? typed : Find(child, match);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        public void Dispose()
        {
            this.timer.Dispose();
        }
    }
}
