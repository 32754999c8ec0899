/*
 * Compares a manifest fetched from a server base URL with a manifest of the same name in a local
 * folder. It downloads gzip packages for entries whose versions differ and unpacks each one to its
 * target path. As parsed here, a manifest has a header line, then comma-separated entries of name,
 * version and an optional subdirectory, then a marker line followed by change notes.
 * TryLoadRemoteManifest must run first, because it sets baseUrl, serverHeader and ChangeNotes,
 * which ApplyUpdates, NeedsUpdate and TrySaveLocalEntry rely on. SelectVersion picks one entry's
 * server version, and TrySaveLocalEntry writes it into the local manifest.
 */
using System;
using System.Net;
using System.IO;
using System.IO.Compression;
using System.Collections.Generic;
using System.Text;

// アップデーターデータ
internal sealed class UpdateChecker
{
    /// <summary>
    /// First lines of the server and local manifests, which NeedsUpdate compares.
    /// </summary>
    private string serverHeader;
    private string localHeader;
    /// <summary>
    /// Entry lines that come before the marker, kept in file order; blank lines are never stored.
    /// </summary>
    private List<string> serverEntries;
    private List<string> localEntries;
    /// <summary>
    /// Filled by LoadNames and cleared by SelectVersion.
    /// </summary>
    public List<string> AvailableNames;
    private string manifestName = StringDecoder.tg(1912897395);
    /// <summary>
    /// Server version chosen by SelectVersion; while it is empty, TrySaveLocalEntry writes nothing.
    /// </summary>
    public string SelectedVersion = string.Empty;
    public string ChangeNotes;
    /// <summary>
    /// Server URL ending in the suffix, set by TryLoadRemoteManifest and used as the prefix for
    /// every package download.
    /// </summary>
    private string baseUrl;
    /// <summary>
    /// Set by the caller. Entries with a lower numeric version are not downloaded, and a lower
    /// server header makes NeedsUpdate return false.
    /// </summary>
    public string MinimumVersion;

    public UpdateChecker()
    {
        serverEntries = new List<string>();
        localEntries = new List<string>();
        AvailableNames = new List<string>();
        serverHeader = string.Empty;
        localHeader = string.Empty;
    }

    /// <summary>
    /// No request is sent: WebRequest.Create only builds a request object, so this returns false
    /// only for a URL it cannot parse or a scheme it does not support.
    /// </summary>
    public bool TryConnect(string url)
    {
        try
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            request.UserAgent = StringDecoder.tg(1912897157);
        }
        catch
        {
            return false;
        }

        return true;
    }

    // サーバーの更新情報を取得する
    public bool TryLoadRemoteManifest(string url)
    {
        string line;
        bool inNotes = false;

        // URLの最後を確認
        if (!url.EndsWith(StringDecoder.tg(1912897480)))
        {
            url += StringDecoder.tg(1912897480);
        }
        // Storing the URL after the suffix is ensured lets manifestName and package names be
        // appended to it directly.
        baseUrl = url;

        ChangeNotes = string.Empty;
        // サーバーの情報を取得する
        try
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url + manifestName);
            request.UserAgent = StringDecoder.tg(1912897157);

            WebResponse response = request.GetResponse();
            Stream stream = response.GetResponseStream();

            if (stream != null)
            {
                // The first line is the header. After it, each non-empty line is an entry until a
                // line starts with the marker, and every later non-empty line is a change note.
                // Notes are joined with a separator only between lines, so the lines fix1 and fix2
                // become fix1, the separator, then fix2. The marker line itself is dropped.
                StreamReader reader = new StreamReader(stream, System.Text.Encoding.GetEncoding(StringDecoder.tg(1912893525)));
                serverHeader = reader.ReadLine();
                while ((line = reader.ReadLine()) != null)
                {
                    if (line != string.Empty)
                    {
                        if (line.StartsWith(StringDecoder.tg(1912897170)))
                        {
                            inNotes = true;
                        }
                        else
                        {
                            if (inNotes)
                            {
                                if (ChangeNotes != string.Empty)
                                {
                                    ChangeNotes += StringDecoder.tg(1912891563);
                                }
                                ChangeNotes += line;
                            }
                            else
                            {
                                serverEntries.Add(line);
                            }
                        }
                    }
                }
                stream.Close();
            }

            response.Close();
        }
        catch
        {
            // Any failure returns false, but entries read before the failure stay in
            // serverEntries.
            return false;
        }

        return true;
    }

    // 指定されたフォルダの更新情報を取得する
    public bool TryLoadLocalManifest(string folder)
    {
        // URLの最後を確認
        if (!folder.EndsWith(StringDecoder.tg(1912883187)))
        {
            folder += StringDecoder.tg(1912883187);
        }

        try
        {
            string line;

            // Only the header and the entries are read; reading stops at the marker, so local
            // change notes are ignored.
            using (System.IO.StreamReader reader = new StreamReader(folder + manifestName, System.Text.Encoding.GetEncoding(StringDecoder.tg(1912893525))))
            {
                localHeader = reader.ReadLine();

                while ((line = reader.ReadLine()) != null)
                {
                    if (line.StartsWith(StringDecoder.tg(1912897170)))
                    {
                        break;
                    }
                    if (line != string.Empty)
                    {
                        localEntries.Add(line);
                    }
                }
            }
        }
        catch
        {
            return false;
        }

        // An empty entry list also returns false; ApplyUpdates and SelectVersion then take their
        // no-local-list branches, which work from server entries alone.
        if (localEntries.Count == 0)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Rewrites the local manifest with name set to SelectedVersion. The header written is the
    /// server's, and the server's change notes follow the marker. For example, with local entries
    /// a,1 and b,2, name b and SelectedVersion 3, the file gets a,1 and then b joined to 3 by the
    /// separator string. A name that is not present is appended at the end.
    /// </summary>
    public bool TrySaveLocalEntry(string folder, string name)
    {
        try
        {
            if (serverEntries.Count == 0)
            {
                return false;
            }
            if (SelectedVersion == string.Empty)
            {
                return false;
            }

            if (!folder.EndsWith(StringDecoder.tg(1912883187)))
            {
                folder += StringDecoder.tg(1912883187);
            }

            List<string> entries = new List<string>();

            string line;

            // アップデートデータ読み込み
            bool found = false;
            if (File.Exists(folder + manifestName))
            {
                using (System.IO.StreamReader reader = new StreamReader(folder + manifestName, System.Text.Encoding.GetEncoding(StringDecoder.tg(1912893525))))
                {
                    reader.ReadLine();             // 「グループ名」を読み飛ばし
                    while ((line = reader.ReadLine()) != null)
                    {
                        if (line.StartsWith(StringDecoder.tg(1912897170)))
                        {
                            break;
                        }
                        if (line == string.Empty)
                        {
                            continue;
                        }
                        // Every line whose first field equals name is replaced, and the
                        // replacement holds only name and version, so a subdirectory field on that
                        // line is not kept.
                        if (line.Split(',')[0] == name)
                        {
                            entries.Add(name + StringDecoder.tg(1912892313) + SelectedVersion);
                            found = true;
                        }
                        else
                        {
                            entries.Add(line);
                        }
                    }
                }
            }

            if ((entries.Count == 0) || (!found))
            {
                entries.Add(name + StringDecoder.tg(1912892313) + SelectedVersion);
            }

            // StreamWriter replaces the whole file, so all the kept lines had to be gathered
            // before it opens.
            System.IO.StreamWriter writer = new StreamWriter(folder + manifestName);

            // グループ名書き込む
            writer.WriteLine(serverHeader);

            foreach (string entry in entries)
            {
                writer.WriteLine(entry);
            }

            writer.WriteLine(StringDecoder.tg(1912897190));

            // ファイル情報を書き込む
            writer.WriteLine(ChangeNotes);

            writer.Close();
        }
        catch
        {
            return false;
        }

        return true;
    }

    // ビルトバージョンとの比較
    public bool NeedsUpdate(int mode)
    {
        // If MinimumVersion is set and the server header, read as a number, is below it, no update
        // is reported in any mode; for example, header 150 with minimum 200 gives false.
        if (MinimumVersion != string.Empty)
        {
            if (Converter.ParseLongSafe(serverHeader) < Converter.ParseLongSafe(MinimumVersion))
            {
                return false;
            }
        }

        // 通常更新
        if (mode == 1)
        {
            return true;
        }

        // 強制更新
        if (serverHeader != localHeader)
        {
            // The headers are compared as text here, so 0100 and 100 count as different.
            return true;
        }

        return false;
    }

    // サーバーのアップデータと指定フォルダのアップデータを比較
    public bool TryLoadManifests(string url, string folder)
    {
        // サーバーからデータを取得
        if (!TryLoadRemoteManifest(url))
        {
            // If the remote load fails, the local manifest is not read.
            return false;
        }

        // 指定フォルダのデータを取得
        if (!TryLoadLocalManifest(folder))
        {
            // A local failure still leaves the server data loaded and baseUrl set, so ApplyUpdates
            // can still run on its no-local-list branch.
            return false;
        }

        return true;
    }

    // ファイルバージョン比較
    public bool ApplyUpdates(string url, string folder)
    {
        // For each server entry, builds a relative path from the optional subdirectory plus the
        // name, and builds local paths the same way so the two can be compared as strings. For
        // example, b,5,img/x gives img\x, then the separator, then b. Every entry needs at least a
        // name and a version field; with fewer, the index access throws out of this method.
        for (int i = 0; i < serverEntries.Count; i++)
        {
            string remotePath = string.Empty;
            string remoteDir = string.Empty;
            string[] remote = serverEntries[i].Split(',');
            if (remote.Length > 2)
            {
                remoteDir = remote[2];
                remoteDir = remoteDir.Replace('/', '\\') + StringDecoder.tg(1912883187);
            }
            remotePath = remoteDir + remote[0];

            // 保存先が指定フォルダの外を指すエントリは扱わない
            if (!IsRelativeEntryPath(remotePath))
            {
                continue;
            }

            // 指定フォルダのリストが無い場合
            if (localEntries.Count == 0)
            {
                // With no local list, every server entry that passed the path check and is at or
                // above MinimumVersion is downloaded.
                if (Converter.ParseLongSafe(remote[1]) >= Converter.ParseLongSafe(MinimumVersion))
                {
                    string dir = remoteDir;
                    dir = CreateSubdirectories(folder, dir);
                    string localPath = remote[0];
                    if (remote.Length > 2)
                    {
                        localPath = remote[2].Replace('/', '\\') + StringDecoder.tg(1912883187) + localPath;
                    }
                    // Backslashes are turned back into forward slashes so that the path can be
                    // appended to baseUrl.
                    remotePath = remotePath.Replace('\\', '/');
                    if (TryDownloadPackage(remotePath, folder + localPath))
                    {
                        // ExtractGzip throws on a missing or damaged archive and nothing here
                        // catches it, so such an archive ends the whole loop.
                        ExtractGzip(folder + localPath);
                    }
                }
            }
            else
            {
                // With a local list, a server entry is considered only when its path matches a
                // local entry's path; a server entry missing from the local list is not fetched
                // here.
                for (int j = 0; j < localEntries.Count; j++)
                {
                    string localDir = string.Empty;
                    string[] local = localEntries[j].Split(',');
                    if (local.Length > 2)
                    {
                        localDir = local[2];
                        localDir = localDir.Replace('/', '\\') + StringDecoder.tg(1912883187);
                    }
                    string localPath = localDir + local[0];

                    // サーバーと指定フォルダのリストが一致
                    if ((remotePath == localPath) && (Converter.ParseLongSafe(remote[1]) >= Converter.ParseLongSafe(MinimumVersion)))
                    {
                        // バージョンが同じなら比較しない
                        if (remote[1] == local[1])
                        {
                            break;
                        }

                        // サーバーからファイル取得
                        localDir = CreateSubdirectories(folder, localDir);
                        remotePath = remotePath.Replace('\\', '/');
                        // A failed download leaves the old file in place and moves on to the next
                        // server entry.
                        if (!TryDownloadPackage(remotePath, folder + localPath))
                        {
                            break;
                        }

                        // 圧縮ファイルの場合
                        ExtractGzip(folder + localPath);
                        break;
                    }
                }
            }
        }

        return true;
    }

    // 更新チェック用
    public bool SelectVersion(string name)
    {
        // リストをクリアする
        AvailableNames.Clear();

        // SelectedVersion is cleared first, so a false return always leaves it empty.
        SelectedVersion = string.Empty;

        if ((serverEntries.Count == 0) && (localEntries.Count == 0))
        {
            return false;
        }

        // 指定フォルダのリストが無い場合
        if (localEntries.Count == 0)
        {
            // Without a local list, the first server entry with this name supplies the version.
            for (int i = 0; i < serverEntries.Count; i++)
            {
                string[] remote = serverEntries[i].Split(',');

                if (name == remote[0])
                {
                    // バージョンが見付かった
                    SelectedVersion = remote[1];
                    return true;
                }
            }
            return false;
        }

        // With a local list, a server entry is chosen when the local list lacks the name or holds
        // it with a different version string. For example, server a,5 against local a,5 gives
        // false, against local a,4 it gives 5, and against a local list with no a it gives 5.
        for (int i = 0; i < serverEntries.Count; i++)
        {
            string[] remote = serverEntries[i].Split(',');

            if (name != remote[0])
            {
                continue;
            }

            int j;
            for (j = 0; j < localEntries.Count; j++)
            {
                string[] local = localEntries[j].Split(',');

                if (name != local[0])
                {
                    continue;
                }

                // Equal versions stop the inner loop with j below the count, so the check after
                // the loop does not select this entry and the outer loop moves on.
                if (remote[1] == local[1])
                {
                    // サーバーと指定フォルダのバージョンが同じ
                    break;
                }

                // バージョンが見付かった
                SelectedVersion = remote[1];
                return true;
            }

            if (j >= localEntries.Count)
            {
                // 指定フォルダのリストに無い
                SelectedVersion = remote[1];
                return true;
            }
        }

        return false;
    }

    // スキンリスト用
    public bool LoadNames(string url)
    {
        AvailableNames.Clear();

        // Names are copied in server order with duplicates kept; nothing comes from the local
        // list.
        for (int i = 0; i < serverEntries.Count; i++)
        {
            string[] remote = serverEntries[i].Split(',');
            AvailableNames.Add(remote[0]);
        }
        if (AvailableNames.Count == 0)
        {
            return false;
        }

        return true;
    }

    // 指定フォルダ内に収まる相対パスか確認
    private static bool IsRelativeEntryPath(string relativePath)
    {
        // Rejects empty text, invalid path characters, rooted paths and any colon, which also
        // covers drive letters.
        if (string.IsNullOrEmpty(relativePath))
        {
            return false;
        }
        if (relativePath.IndexOfAny(Path.GetInvalidPathChars()) >= 0)
        {
            return false;
        }
        if (Path.IsPathRooted(relativePath) || (relativePath.IndexOf(':') >= 0))
        {
            return false;
        }
        // Rejects any segment longer than one character that is made only of dots and spaces, such
        // as .. or ...; a single dot and the empty segments from doubled separators pass.
        foreach (string part in relativePath.Split('\\', '/'))
        {
            if ((part.Length > 1) && (part.Trim('.', ' ').Length == 0))
            {
                return false;
            }
        }
        return true;
    }

    // 指定のフォルダを作成
    private string CreateSubdirectories(string basePath, string relativePath)
    {
        // basePath must already end with the separator, because each segment is appended to it
        // directly.
        string path = basePath;
        System.IO.Directory.CreateDirectory(path);

        string[] parts;
        parts = relativePath.Split('\\');
        // A path with no backslash creates one directory and returns basePath unchanged.
        if (parts.Length < 2)
        {
            if (parts[0] != string.Empty)
            {
                System.IO.Directory.CreateDirectory(path + parts[0]);
            }
        }
        else
        {
            // Each non-empty segment is created under the previous one: segments a and b create
            // basePath+a and then basePath+a+separator+b, and the returned path ends with the
            // separator.
            for (int i = 0; i < parts.Length; i++)
            {
                if (parts[i] != string.Empty)
                {
                    System.IO.Directory.CreateDirectory(path + parts[i]);
                    path = path + parts[i] + StringDecoder.tg(1912883187);
                }
            }
        }

        return path;
    }

    /// <summary>
    /// Downloads synchronously to fileName; any failure returns false.
    /// </summary>
    public bool TryDownloadFile(string address, string fileName)
    {
        try
        {
            System.Net.WebClient client = new System.Net.WebClient();
            client.DownloadFile(address, fileName);
            client.Dispose();
        }
        catch
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Fetches baseUrl+name plus a fixed suffix into fileName plus the same suffix, which is the
    /// file that ExtractGzip later opens; baseUrl is set only by TryLoadRemoteManifest.
    /// </summary>
    public bool TryDownloadPackage(string name, string fileName)
    {
        try
        {
            System.Net.WebClient client = new System.Net.WebClient();
            client.DownloadFile(baseUrl + name + StringDecoder.tg(1912897201), fileName + StringDecoder.tg(1912897201));
            client.Dispose();
        }
        catch
        {
            return false;
        }

        return true;
    }


    private bool ExtractGzip(string path)
    {
        // Streams the compressed file through GZipStream in 1024-byte chunks into path itself, and
        // FileMode.Create first truncates any existing target.
        byte[] buffer = new byte[1024];

        string outputPath = path;

        using (System.IO.FileStream input = new FileStream(path + StringDecoder.tg(1912897201), FileMode.Open, FileAccess.Read))
        using (GZipStream gzip = new GZipStream(input, CompressionMode.Decompress))
        using (FileStream output = new FileStream(outputPath, FileMode.Create))
        {
            int read;
            while ((read = gzip.Read(buffer, 0, buffer.Length)) > 0)
            {
                output.Write(buffer, 0, read);
            }
        }

        // The compressed copy is deleted only after all three streams have been closed.
        DeleteFileIfExists(path + StringDecoder.tg(1912897201));

        return true;
    }

    // 読み取り専用の属性を解除
    public void DeleteFileIfExists(string path)
    {
        // The read-only flag is cleared first because FileInfo.Delete throws
        // UnauthorizedAccessException on read-only files. Setting Normal drops all other
        // attributes too. A missing file is ignored.
        FileInfo info = new FileInfo(path);
        if (info.Exists)
        {
            if ((info.Attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
            {
                info.Attributes = FileAttributes.Normal;
            }
            info.Delete();
        }
    }
}
