using System;
using System.Diagnostics;
using System.Windows.Forms;
using System.Reflection;

public static class Core
{
    public static IxvirenServer.MainForm Main;

    //Open Folder
    public static void OpenFolder(string folderpath)
    {
        string file = Environment.GetEnvironmentVariable("WINDIR") + @"\explorer.exe";
        Process prc = new Process();
        prc.StartInfo.FileName = file;
        prc.StartInfo.Arguments = folderpath;
        prc.Start();
        prc.Dispose();
        prc.Close();
    }

    //View File
    public static void OpenFile(string filepath)
    {
        System.Diagnostics.Process.Start("notepad.exe", filepath);
    }

    //Doublebuffer Controls
    public static void SetDoubleBuffered(System.Windows.Forms.Control control)
    {
        typeof(System.Windows.Forms.Control).InvokeMember("DoubleBuffered", 
        BindingFlags.SetProperty | BindingFlags.Instance | BindingFlags.NonPublic, null,
        control, new object[] { true });
    }
}
