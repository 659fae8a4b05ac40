/// <summary>
/// Shows one message box with the desktop folder path, the internet cache folder path and a
/// greeting, each on its own line.
/// </summary>
public class Program
{
	public static void Main()
	{
		System.Windows.Forms.MessageBox.Show(System.Environment.GetFolderPath(System.Environment.SpecialFolder.DesktopDirectory) + System.Environment.NewLine + System.Environment.GetFolderPath(System.Environment.SpecialFolder.InternetCache) + System.Environment.NewLine + "Hello, World!");
	}
}
