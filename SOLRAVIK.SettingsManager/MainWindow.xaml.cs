/*
 * Resolves where a desktop editor keeps its settings and lets the user open, back up, delete or
 * redirect that folder. The folder holding this executable is the install folder. Only when a
 * specific editor executable sits there does SetRelevantDirectories pick the per-user root: the
 * install folder if no_lua.dat is present, otherwise a folder under local application data, with
 * redirect.dat read from that root. The path fields are shared by every handler and all end in a
 * backslash, because paths are built by string concatenation. For redirection,
 * ToggleSettingsRedirectionFile first writes or deletes redirect.dat, and
 * UpdateSettingsRedirectionInterface then reads it back to set the status label and
 * appSettingsPath.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Linq;
using System.Diagnostics;
using System.IO;
using System.Windows.Interop;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using Brush = System.Windows.Media.Brush;
using Color = System.Windows.Media.Color;
using DataObject = System.Windows.DataObject;
using DataFormats = System.Windows.DataFormats;
using Path = System.IO.Path;

namespace SOLRAVIK.SettingsManager
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        private string appName;
        private string appPath;
        /// <summary>
        /// Per-user root holding redirect.dat and the default settings\ subfolder; every other user
        /// path is derived from it.
        /// </summary>
        private string appUserSettingsPath;
        private string appSettingsPath;
        private string appTempPath;
        /// <summary>
        /// Folder that redirected settings are opened from; UpdateSettingsRedirectionInterface
        /// overwrites it with the chosen folder plus settings\.
        /// </summary>
        private string appSettingsRedirectedPath;

        public MainWindow()
        {
            InitializeComponent();

            // BaseDirectory is the folder of the running program; the slash is forced so later
            // concatenations such as appPath + "no_lua.dat" form valid paths.
            appPath = EnsureEndingSlash(AppDomain.CurrentDomain.BaseDirectory);

            SetRelevantDirectories();
        }

        private void SetRelevantDirectories()
        {
            // If the executable is absent, nothing below runs and every path field except appPath
            // stays null.
            if (File.Exists(appPath + "SOLRAVIKWebCoder.exe"))
            {
                appName = "SOLRAVIK WebCoder 2013";
                lblHeader.Text = appName + " Settings Manager";
                lblDescription.Text = "Externally work with your WebCoder settings files.";

                rbSettingsRedirectionEnabled.IsChecked = false;
                rbSettingsRedirectionDisabled.IsChecked = true;

                // With no_lua.dat beside the executable, settings live in the install folder and
                // redirect.dat is not read at startup.
                if (File.Exists(appPath + "no_lua.dat"))
                    appUserSettingsPath = appPath;
                else
                {
                    appUserSettingsPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + @"\TSW\WebCoder 2013\";

                    // read appdata redirection
                    appSettingsRedirectedPath = ReadAppSettingsRedirectionPath();
                    // A non-null result means redirect.dat exists and names an existing folder, so
                    // the UI starts in the enabled state showing that folder.
                    if (appSettingsRedirectedPath != null)
                    {
                        rbSettingsRedirectionEnabled.IsChecked = true;
                        txtSettingsRedirectionPath.Text = appSettingsRedirectedPath;
                    }
                }

                // Normalised before the settings and temp paths are appended, since the no_lua.dat
                // branch uses appPath as it stands.
                appUserSettingsPath = EnsureEndingSlash(appUserSettingsPath);
                appSettingsPath = appUserSettingsPath + @"settings\";
                appTempPath = appUserSettingsPath + @"temp\";

                // Runs last so the status label and appSettingsPath reflect the redirection state
                // just loaded.
                UpdateSettingsRedirectionInterface();
            }
        }

        /// <summary>
        /// Returns the redirected path if the redirect.dat file exists, or otherwise null.
        /// </summary>
        public string ReadAppSettingsRedirectionPath()
        {
            // Relies on appUserSettingsPath already being set; the whole file content is taken as
            // the folder path.
            if (File.Exists(appUserSettingsPath + "redirect.dat"))
            {
                try
                {
                    string settingsPath = File.ReadAllText(appUserSettingsPath + "redirect.dat");

                    // A file naming a folder that no longer exists counts the same as a missing
                    // file, and any read error is swallowed, so callers only ever see a valid
                    // folder or null.
                    if (Directory.Exists(settingsPath))
                    {
                        return EnsureEndingSlash(settingsPath);
                    }
                }
                catch (Exception) { }
            }
            return null;
        }

        /// <summary>
        /// Null or empty input comes back unchanged; "C:\a" becomes "C:\a\", and "C:\a\" is left as
        /// is. Only a backslash counts, so "C:/a/" still gets one appended.
        /// </summary>
        public string EnsureEndingSlash(string path)
        {
            if (string.IsNullOrEmpty(path)) return path;

            if (!path.EndsWith(@"\"))
                path += @"\";

            return path;
        }

        private void ExecuteUrl(string url)
        {
            try
            {
                // The path is handed to the shell, so a folder path opens in the file browser; any
                // failure is shown as a warning instead of being thrown.
                Process.Start(url);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Could not start: " + url + "\n\nError: " + ex.Message, this.Title, MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }

        private void btnApplicationFolder_Click(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(appPath) && Directory.Exists(appPath))
                ExecuteUrl(appPath);
            else
                MessageBox.Show("The settings path could not be found!", this.Title, MessageBoxButton.OK, MessageBoxImage.Warning);
        }

        private void btnSettingsFolder_Click(object sender, EventArgs e)
        {
            // The redirected folder is preferred only while the enabled button is checked and the
            // folder exists; otherwise appSettingsPath is used, which
            // UpdateSettingsRedirectionInterface may already point at the redirected location.
            if (!string.IsNullOrEmpty(appSettingsRedirectedPath) && Directory.Exists(appSettingsRedirectedPath) && rbSettingsRedirectionEnabled.IsChecked == true)
                ExecuteUrl(appSettingsRedirectedPath);
            else
            {
                if (!string.IsNullOrEmpty(appSettingsPath) && Directory.Exists(appSettingsPath))
                    ExecuteUrl(appSettingsPath);
                else
                    MessageBox.Show("The settings path could not be found!", this.Title, MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }

        private void btnResetInterfaceLayout_Click(object sender, EventArgs e)
        {
            // Only layout.xml in the active settings folder is removed; the rest of the settings
            // are kept.
            if (File.Exists(appSettingsPath + "layout.xml"))
            {
                if (MessageBox.Show("Are you sure that you wish to delete your layout settings?" + 
                                    "\nThis will return tool windows to their original position." +
                                    "\n\nPlease make sure that " + appName + " is closed, before proceeding." +
                                    "", this.Title, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                {
                    try
                    {
                        File.Delete(appSettingsPath + "layout.xml");
                        MessageBox.Show("Your layout has now been reset.", this.Title, MessageBoxButton.OK, MessageBoxImage.Information);
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show("The layout file could not be deleted. Error:\n\n" + ex.Message, this.Title, MessageBoxButton.OK, MessageBoxImage.Warning);
                    }
                }
            }
            else
                MessageBox.Show("The layout settings file could not be found - layout should already be default.", this.Title, MessageBoxButton.OK, MessageBoxImage.Information);
        }

        private void btnLocateSettingsRedirectionPath_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.FolderBrowserDialog fbd = new System.Windows.Forms.FolderBrowserDialog();

            // An existing typed path is preselected in the dialog; an empty or missing one leaves
            // the dialog default.
            if (txtSettingsRedirectionPath.Text != "" && Directory.Exists(txtSettingsRedirectionPath.Text))
                fbd.SelectedPath = txtSettingsRedirectionPath.Text;

            if (fbd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                txtSettingsRedirectionPath.Text = EnsureEndingSlash(fbd.SelectedPath);

                // While redirection is on, a newly picked folder is written to redirect.dat at
                // once, before the interface reads it back.
                if (rbSettingsRedirectionEnabled.IsChecked == true)
                    ToggleSettingsRedirectionFile(true);

                UpdateSettingsRedirectionInterface();
            }

            fbd.Dispose();
        }

        private void UpdateSettingsRedirectionInterface()
        {
            // Reset to the default location first, so every branch that does not confirm a working
            // redirect falls back to it.
            appSettingsPath = appUserSettingsPath + @"settings\";

            if (rbSettingsRedirectionDisabled.IsChecked == true)
                lblSettingsRedirectionStatus.Text = "Disabled - using default settings location.";
            else
            {
                if (string.IsNullOrEmpty(txtSettingsRedirectionPath.Text))
                    lblSettingsRedirectionStatus.Text = "Disabled - please select a directory.";
                else
                {
                    if (!Directory.Exists(txtSettingsRedirectionPath.Text))
                        lblSettingsRedirectionStatus.Text = "Disabled - path not found.";
                    else
                    {
                        // The status is judged from redirect.dat on disk, not only from the text
                        // box, so a folder typed but never written shows as not found or invalid.
                        if (ReadAppSettingsRedirectionPath() != null)
                        {
                            lblSettingsRedirectionStatus.Text = "Enabled - currently redirected to the above path.";
                            // Example: a text box value of "D:\Sync" gives "D:\Sync\settings\",
                            // which also becomes the active settings path.
                            appSettingsRedirectedPath = EnsureEndingSlash(txtSettingsRedirectionPath.Text) + @"settings\";
                            appSettingsPath = appSettingsRedirectedPath;
                        }
                        else
                            lblSettingsRedirectionStatus.Text = "Disabled - redirection file not found or invalid.";
                    }
                }
            }

            // The tooltip repeats the label so a long status or error message can still be read in
            // full.
            lblSettingsRedirectionStatus.ToolTip = lblSettingsRedirectionStatus.Text;
        }

        /// <summary>
        /// True writes redirect.dat with the text box folder, first offering a folder correction
        /// and a copy of existing settings; false deletes redirect.dat. Errors are reported through
        /// the status label instead of being thrown.
        /// </summary>
        private void ToggleSettingsRedirectionFile(bool isEnabled)
        {
            if (isEnabled)
            {
                try
                {
                    // If the text box is empty or names a missing folder, the enabling branch does
                    // nothing and redirect.dat is not written.
                    if (!string.IsNullOrEmpty(txtSettingsRedirectionPath.Text) && Directory.Exists(txtSettingsRedirectionPath.Text))
                    {
                        DirectoryInfo di = new System.IO.DirectoryInfo(txtSettingsRedirectionPath.Text);

                        // Catches the case where the user picked the settings folder itself. For
                        // example, "D:\Sync\settings" that holds a highlighters folder leads to
                        // "D:\Sync\" being offered as the parent.
                        if (IsInsideOfSettingsDir(txtSettingsRedirectionPath.Text))
                        {
                            if (di.Parent != null)
                            {
                                if (MessageBox.Show("WebCoder expects to find the settings inside a sub-directory to the selected path called \"settings\", but it appears that you may have selected the actual \"settings\" directory instead. Suggested alternative:\n\n" + EnsureEndingSlash(di.Parent.FullName) + "\n\nUse instead?", Title, MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.Yes) == MessageBoxResult.Yes)
                                    txtSettingsRedirectionPath.Text = EnsureEndingSlash(di.Parent.FullName);
                            }
                        }

                        // Rebuilt because the text box may have just been replaced by the parent
                        // folder.
                        di = new System.IO.DirectoryInfo(txtSettingsRedirectionPath.Text);

                        if (di.Exists)
                        {
                            DirectoryInfo diSettings = di.GetDirectories().FirstOrDefault(d => string.Compare(d.Name, "settings", true) == 0);
                            // Seeding is offered when no settings subfolder exists (matched
                            // without regard to case) or when it has no subfolders of its own, so
                            // a folder holding only loose files is still treated as empty.
                            if ((diSettings == null) || ((diSettings != null) && (diSettings.Exists == false) || (diSettings.GetDirectories().Count() <= 0)))
                            {
                                string sourceSettingsPath = null;

                                // The current user settings are preferred as the copy source, with
                                // the install folder's defaultsettings as the fallback; if neither
                                // exists, nothing is copied.
                                if (Directory.Exists(appUserSettingsPath + @"settings\"))
                                    sourceSettingsPath = appUserSettingsPath + @"settings\";
                                else
                                {
                                    if (Directory.Exists(appPath + @"defaultsettings\"))
                                        sourceSettingsPath = appPath + @"defaultsettings\";
                                }

                                if (sourceSettingsPath != null)
                                {
                                    if (MessageBox.Show("There doesn't seem to be an existing set of settings in the specified location. Would you like to copy your current settings from \"" + sourceSettingsPath + "\" to this new location?", Title, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                                    {
                                        try
                                        {
                                            // A failed copy is only reported; redirect.dat is
                                            // still written below, so redirection turns on even
                                            // with a partial copy.
                                            CopyDirectory(new DirectoryInfo(sourceSettingsPath), new DirectoryInfo(EnsureEndingSlash(txtSettingsRedirectionPath.Text) + @"settings\"));
                                        }
                                        catch (Exception ex)
                                        {
                                            MessageBox.Show("An error occurred while trying to copy settings. Error: " + ex.Message, Title, MessageBoxButton.OK, MessageBoxImage.Error);
                                        }
                                    }
                                }
                            }
                        }
                        

                        // The text box value is stored exactly as shown, and
                        // ReadAppSettingsRedirectionPath reads it back later.
                        File.WriteAllText(appUserSettingsPath + "redirect.dat", txtSettingsRedirectionPath.Text);
                    }
                }
                catch (Exception ex)
                {
                    lblSettingsRedirectionStatus.Text = "Disabled - could not write redirect file. Error: " + ex.Message;
                    lblSettingsRedirectionStatus.ToolTip = lblSettingsRedirectionStatus.Text;
                }
            }
            else
            {
                try
                {
                    // Deleting redirect.dat is enough to turn redirection off; the redirected
                    // folder and its files are left in place.
                    if (File.Exists(appUserSettingsPath + "redirect.dat"))
                        File.Delete(appUserSettingsPath + "redirect.dat");
                }
                catch (Exception ex)
                {
                    lblSettingsRedirectionStatus.Text = "Enabled - could not delete redirect file. Error: " + ex.Message;
                    lblSettingsRedirectionStatus.ToolTip = lblSettingsRedirectionStatus.Text;
                }
            }
        }

        private void rbSettingsRedirectionDisabled_CheckedChanged(object sender, RoutedEventArgs e)
        {
            // Both radio handlers pass the state of the enabled button, whichever button raised
            // the event, then refresh the status.
            ToggleSettingsRedirectionFile(rbSettingsRedirectionEnabled.IsChecked == true);
            UpdateSettingsRedirectionInterface();
        }

        private void rbSettingsRedirectionEnabled_CheckedChanged(object sender, RoutedEventArgs e)
        {
            ToggleSettingsRedirectionFile(rbSettingsRedirectionEnabled.IsChecked == true);
            UpdateSettingsRedirectionInterface();
        }

        private void lblSettingsRedirectionStatus_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // Lets the full status text, including any error message, be read in a dialog.
            MessageBox.Show(lblSettingsRedirectionStatus.Text, Title, MessageBoxButton.OK, MessageBoxImage.Information);
        }

        /// <summary>
        /// True only for an existing folder named "settings" (in any case) that holds a subfolder
        /// named exactly "highlighters"; a missing folder or any I/O error gives false.
        /// </summary>
        private bool IsInsideOfSettingsDir(string path)
        {
            try
            {
                DirectoryInfo diSettings = new DirectoryInfo(path);
                if (diSettings.Exists)
                {
                    if (string.Compare(diSettings.Name, "settings", true) == 0)
                    {
                        if (diSettings.GetDirectories().Select(d => d.Name).Contains("highlighters"))
                            return true;
                    }
                }
            }
            catch { }

            return false;
        }

        /// <summary>
        /// Recursive copy that merges into the target: files with the same name are overwritten and
        /// files already in the target are kept. An exception part way through leaves a partial
        /// copy and propagates to the caller.
        /// </summary>
        public void CopyDirectory(DirectoryInfo source, DirectoryInfo target)
        {
            if (!Directory.Exists(target.FullName))
            {
                Directory.CreateDirectory(target.FullName);
            }

            foreach (System.IO.FileInfo fi in source.GetFiles())
            {
                fi.CopyTo(Path.Combine(target.ToString(), fi.Name), true);
            }

            foreach (DirectoryInfo diSourceSubDir in source.GetDirectories())
            {
                // CreateSubdirectory also returns an existing subfolder, so copying into a folder
                // that already has that structure works.
                DirectoryInfo nextTargetSubDir = target.CreateSubdirectory(diSourceSubDir.Name);
                CopyDirectory(diSourceSubDir, nextTargetSubDir);
            }
        }

        private void btnBackupSettings_Click(object sender, EventArgs e)
        {
            if (Directory.Exists(appSettingsPath))
            {
                System.Windows.Forms.FolderBrowserDialog fbd = new System.Windows.Forms.FolderBrowserDialog();

                if (fbd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    try
                    {
                        // The copy always goes into a settings\ subfolder of the chosen folder,
                        // matching the layout redirection expects, so a backup folder can later be
                        // chosen as a redirect target.
                        CopyDirectory(new DirectoryInfo(appSettingsPath), new DirectoryInfo(EnsureEndingSlash(fbd.SelectedPath) + @"settings\"));
                        // The confirmation is shown only if the target folder exists after the
                        // copy.
                        if (Directory.Exists(EnsureEndingSlash(fbd.SelectedPath) + @"settings\"))
                            MessageBox.Show("Your settings were copied to the following path:\n\n" + EnsureEndingSlash(fbd.SelectedPath) + @"settings\", Title, MessageBoxButton.OK, MessageBoxImage.Information);
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show("The directory could not be copied. Error:\n\n" + ex.Message, this.Title, MessageBoxButton.OK, MessageBoxImage.Warning);
                    }
                }

                fbd.Dispose();
            }
            else
                MessageBox.Show("The settings folder could not be found!", this.Title, MessageBoxButton.OK, MessageBoxImage.Warning);
        }

        private void btnDeleteSettings_Click(object sender, EventArgs e)
        {
            // appSettingsPath may be the redirected folder, in which case that folder is deleted
            // rather than the default one.
            if (Directory.Exists(appSettingsPath))
            {
                if (MessageBox.Show("Are you sure that you wish to delete your settings folder? The following path and all its subfolders and files will be deleted:\n\n" + appSettingsPath + "" +
                                    "\n\nPlease make sure that " + appName + " is closed, before proceeding." +
                                    "", this.Title, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                {
                    try
                    {
                        // The delete is recursive: all subfolders and files go, and an error part
                        // way through can leave some of them behind.
                        Directory.Delete(appSettingsPath, true);
                        MessageBox.Show("Your settings has now been deleted. They will be re-built the next time you start " + appName + ".", Title, MessageBoxButton.OK, MessageBoxImage.Information);
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show("The directory could not be deleted. Error:\n\n" + ex.Message, Title, MessageBoxButton.OK, MessageBoxImage.Warning);
                    }
                }
            }
            else
                MessageBox.Show("The settings folder could not be found!", this.Title, MessageBoxButton.OK, MessageBoxImage.Warning);
        }
    }
}
