using System;
using System.Configuration;
using System.IO;
using System.Net;
using System.Text;

/// <summary>
/// Client of the game's server. Each call is one plain HTTP GET of "&lt;address&gt;&lt;command&gt;?&lt;query&gt;"
/// whose reply is text; a call that fails gets no reply (null). The address is the GameServer
/// setting of the program's configuration.
/// </summary>
public sealed class ServerClient
{
    public int recordId;
    public int channel;
    public bool needsRefresh;
    public bool isEnabled;
    /// <summary>
    /// The two sides' choices, -1 while a side has none.
    /// </summary>
    public int[] values = new int[] { -1, -1 };

    private string address = string.Empty;
    private string[] records = new string[0];
    private int recordIndex;

    /// <summary>
    /// Reads the server's address and this side's record id from the saved profile.
    /// </summary>
    public void LoadConfig()
    {
        address = ConfigurationManager.AppSettings["GameServer"] ?? string.Empty;
        recordId = AppState.Session.RecordId;
    }

    private static string Field(string name, object value)
    {
        return name + "=" + Uri.EscapeDataString(Convert.ToString(value));
    }

    private string Send(string command, params string[] fields)
    {
        try
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(address + command + "?" + string.Join("&", fields));
            request.Timeout = 5000;
            using (WebResponse response = request.GetResponse())
            using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }
        catch
        {
            return null;
        }
    }

    private static string[] SplitLines(string reply)
    {
        if (reply == null)
        {
            return new string[0];
        }
        return reply.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
    }

    /// <summary>
    /// Sends the profile's entry fields. The server answers with the entry's id, which is kept.
    /// </summary>
    public bool SaveRecord()
    {
        RegistrySettings profile = AppState.Session;
        int id = Converter.ParseIntSafe(Send("entry", Field("id", recordId), Field("name", profile.EntryName),
            Field("place", profile.EntryPlace), Field("text", profile.EntryText), Field("message", profile.EntryMessage),
            Field("note", profile.EntryNote), Field("number", profile.EntryNumber), Field("kind", profile.EntryKind)));
        if (id <= 0)
        {
            return false;
        }
        recordId = id;
        return true;
    }

    /// <summary>
    /// The lobby's rows, separated by backslashes.
    /// </summary>
    public string FetchDefault()
    {
        return Send("lobby", Field("id", recordId)) ?? string.Empty;
    }

    /// <summary>
    /// Joins the lobby with no message.
    /// </summary>
    public void PostEmpty()
    {
        Send("join", Field("id", recordId));
    }

    /// <summary>
    /// Leaves the lobby and returns the server's answer.
    /// </summary>
    public string FetchStatus()
    {
        return Send("leave", Field("id", recordId));
    }

    /// <summary>
    /// The messages waiting for this side, one "id,label,rank[,weight]" a line.
    /// </summary>
    public string[] FetchList()
    {
        return SplitLines(Send("messages", Field("id", recordId)));
    }

    private void SendMessage(int target, string label, int rank)
    {
        Send("message", Field("from", recordId), Field("to", target), Field("label", label), Field("rank", rank));
    }

    /// <summary>
    /// Sends text to the given slot; slot 0 is everyone in the lobby.
    /// </summary>
    public void SendSlot(string text, int slot)
    {
        SendMessage(slot, text, 0);
    }

    public void SendTagSlot(string name, int position, int rank)
    {
        SendMessage(position, name, rank);
    }

    public void SendPosition(int position, int rank)
    {
        SendMessage(position, AppState.Session.EntryName, rank);
    }

    public string BuildPagePath(int page)
    {
        LoadConfig();
        return address + "page/" + page.ToString() + "?" + Field("id", recordId);
    }

    public string AppendCommonQuery(string url)
    {
        return url + (url.IndexOf('?') < 0 ? "?" : "&") + Field("id", recordId) + "&" + Field("name", AppState.Session.EntryName);
    }

    public bool SubmitRegistration(int value1, int value2, int value3, int value4, int value5, int value6, int value7, int value8, int value9, string text1, string text2, string text3, string text4, string text5, string choice)
    {
        return Send("register", Field("id", recordId),
            Field("values", string.Join(",", value1, value2, value3, value4, value5, value6, value7, value8, value9)),
            Field("text1", text1), Field("text2", text2), Field("text3", text3), Field("text4", text4), Field("text5", text5),
            Field("choice", choice)) != null;
    }

    /// <summary>
    /// Fetches the records the other side has sent since the last call; ReadRecord then reads them.
    /// </summary>
    public bool LoadRecords()
    {
        string reply = Send("records", Field("id", recordId), Field("channel", channel));
        records = SplitLines(reply);
        recordIndex = 0;
        return reply != null;
    }

    /// <summary>
    /// Reads the next record "first,second[,data...]"; lines with fewer than two fields are passed
    /// over.
    /// </summary>
    public bool ReadRecord(ref int first, ref int second, ref int[] data)
    {
        while (recordIndex < records.Length)
        {
            string[] cells = records[recordIndex++].Split(',');
            if (cells.Length < 2)
            {
                continue;
            }
            first = Converter.ParseIntSafe(cells[0]);
            second = Converter.ParseIntSafe(cells[1]);
            data = new int[cells.Length - 2];
            for (int i = 0; i < data.Length; i++)
            {
                data[i] = Converter.ParseIntSafe(cells[i + 2]);
            }
            return true;
        }
        return false;
    }

    public void SendPositionData(int first, int second, int[] data)
    {
        Send("record", Field("id", recordId), Field("channel", channel), Field("first", first), Field("second", second),
            Field("data", string.Join(",", data)));
    }
}
