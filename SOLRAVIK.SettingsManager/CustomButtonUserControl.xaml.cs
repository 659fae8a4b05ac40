using System;
using System.Windows;
using System.Windows.Controls;

namespace SOLRAVIK.SettingsManager
{
    /// <summary>
    /// A button showing a text, raising Click when it is clicked.
    /// </summary>
    public partial class CustomButtonUserControl : UserControl
    {
        public event EventHandler Click;

        public CustomButtonUserControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Reads and writes lblText directly. No change notification is raised.
        /// </summary>
        public string Text
        {
            get { return lblText.Text; }
            set { lblText.Text = value; }
        }

        /// <summary>
        /// The sender is this control rather than the inner button.
        /// </summary>
        private void btnButton_Click(object sender, RoutedEventArgs e)
        {
            Click?.Invoke(this, EventArgs.Empty);
        }
    }
}
