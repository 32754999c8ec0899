/*
 * Writes timestamped lines to a per-run log file and sends log files to an FTP server. Initialize
 * must come first: it creates the folder, names the file, sets the lock and turns on the enabled
 * flag, and before it WriteEntry does nothing. UploadFiles first deletes logs older than two days.
 * It then uploads what is left together with the paths the caller adds, one FTP request per file.
 */
#pragma warning disable 1591

using System;
using System.IO;
using System.Net;
using System.Configuration;


internal sealed class LogUploader {
    private string ファイル;
    private string ファイル名;
    private string folder;
    private bool enabled;
    /// <summary>
    /// Static, so every instance shares it, and each Initialize call replaces it with a new object.
    /// </summary>
    static object objLock;
    
    public LogUploader ()
    {
    }
    public bool IsEnabled ()
    {
        return enabled;
    }

    public void Initialize (string inFolder)
    {
        folder = inFolder;
        Directory.CreateDirectory (folder);
        // The name has one-second resolution, so two runs started in the same second write to the
        // same file.
        ファイル名 = DateTime.Now.ToString ("yyyyMMdd_HHmmss") + ".log";
        ファイル = inFolder + "\\" + ファイル名;
        enabled = true;
        objLock = new object ();
    }

    public void WriteEntry (string str)
    {
        if (!enabled) {
            return;
        }
        lock (objLock) {
            // The file is opened in append mode and closed on every call. The lock keeps lines
            // from concurrent threads from interleaving.
            System.IO.StreamWriter sw = new System.IO.StreamWriter (ファイル, true, System.Text.Encoding.GetEncoding ("Shift_JIS"));
            sw.WriteLine (DateTime.Now.ToString ("yyyy/MM/dd HH:mm:ss") + "　" + str);
            sw.Close ();
        }
    }
    public void DeleteOldFiles ()
    {
        // 以前のログ削除
        string [] filePass = Directory.GetFiles (folder, "*.log");
        foreach (string oldFile in filePass) {
            // Compares creation time, so a file created more than two days ago is deleted even if
            // it was written to recently.
            if (File.GetCreationTime (oldFile) < DateTime.Now.AddDays (-2)) {
                File.Delete (oldFile);
            }
        }
    }
    public void UploadFiles (string[] outfiles)
    {
        // Runs first so that expired logs are not uploaded.
        DeleteOldFiles ();
        string[] files = Directory.GetFiles (folder, "*.log");
        string[] wfiles = new string[files.Length + outfiles.Length];
        int i;
        for (i=0; i<files.Length; i++) {
            wfiles [i] = files [i];
        }
        for (i=0; i<outfiles.Length; i++) {
            wfiles [i + files.Length] = outfiles [i];
        }
        // Empty paths from outfiles are skipped, and the server file name is everything after the
        // last directory separator.
        foreach (string file in wfiles) {
            if (file == string.Empty) {
                continue;
            }
            int x = file.LastIndexOf (Path.DirectorySeparatorChar);
            string name = file.Substring (x + 1);
            UploadFile (file, name);
        }
    }
    public void UploadFile (string file, string fileName)
    {
        string localFile = file;
        FtpWebRequest request = (FtpWebRequest)FtpWebRequest.Create (
                new Uri ("ftp://ftp.example/logfile/log/" + fileName));
        // The login is a setting of the program's configuration, not part of the program.
        request.Credentials = new NetworkCredential (ConfigurationManager.AppSettings ["FtpUser"], ConfigurationManager.AppSettings ["FtpPassword"]);
        request.Method = WebRequestMethods.Ftp.UploadFile;
        request.KeepAlive = false;
        request.UseBinary = true;
        request.UsePassive = true;
        // Timeout is in milliseconds, so 10 seconds. Exceptions from the request or the file are
        // not caught here and reach the caller.
        request.Timeout = 10000;
        Stream sm = request.GetRequestStream ();
        FileStream fs = new FileStream (localFile, FileMode.Open, FileAccess.Read);
        byte[] buffer = new byte[1024];
        int readSize;
        while (true) {
            // Copies the file in 1024-byte chunks; a Read that returns 0 marks the end.
            readSize = fs.Read (buffer, 0, buffer.Length);
            if (readSize == 0)
                break;
            sm.Write (buffer, 0, readSize);
        }
        fs.Close ();
        sm.Close ();
        // Fetching the response completes the exchange, and its status is written to the console.
        FtpWebResponse response = (FtpWebResponse)request.GetResponse ();
        Console.WriteLine ("ftp upload: {0}, {1}",
                  response.StatusCode, response.StatusDescription);
        response.Close ();
    }
}
