/*
 * Stores team and player data as XML files under DataFolder, which must be set before any call.
 * SaveAll reads teams and their players from DataSource and writes teamData.xml. It then reads
 * that file back through LoadTeams and writes one playerData_ file per team number. The load
 * methods keep their result in Teams or Players and replace each name with text from
 * Launcher.Loader.
 */
#pragma warning disable 1591

using System.IO;
using System.Xml.Serialization;
using BariBariFutsalDataMake;


internal sealed class DataStore {
    public string DataFolder;
    public TeamData[] Teams;
    public PlayerRecord[] Players;
    public DataStore ()
    {
    }
    public void SaveAll ()
    {
        int i;
        DataSource source = new DataSource ();
        //チームデータ保存
        SaveTeams (source.ReadTeams ());
        //選手データ保存
        TeamData[] teamDatas;
        // Reads the file just written rather than the source data, so SaveTeams must run first.
        // The team numbers used in the player file names come from this read.
        teamDatas = LoadTeams ();
        for (i = 0; i < teamDatas.Length; i++) {
            SavePlayers (teamDatas [i].no, source.ReadPlayers (teamDatas [i]));
        }
    }
    public TeamData[] LoadTeams ()
    {
        XmlSerializer serializer;
        serializer = new XmlSerializer (typeof(TeamData[]));
        // FileMode.Open throws if teamData.xml is missing.
        TeamData[] teamDatas;
        using (FileStream fs = new FileStream (DataFolder + "\\teamData.xml", FileMode.Open)) {
            teamDatas = (TeamData[])serializer.Deserialize (fs);
        }
        Teams = teamDatas;
        for (int i = 0; i < Teams.Length; i++) {
            // Names are replaced by one-based position: the first team gets FormatFirstLine(1),
            // the second FormatFirstLine(2).
            Teams [i].name = Launcher.Loader.FormatFirstLine (i + 1);
        }
        return (teamDatas);
    }
    public void SaveTeams (TeamData[] data)
    {
        XmlSerializer serializer;
        //チームデータ保存
        serializer = new XmlSerializer (typeof(TeamData[]));
        // FileMode.Create truncates an existing file, so the old team list is fully replaced.
        FileStream fs = new FileStream (DataFolder + "\\teamData.xml", FileMode.Create);
        serializer.Serialize (fs, data);
        fs.Close ();
    }
    public PlayerRecord[] LoadPlayers (int team)
    {
        XmlSerializer serializer;
        serializer = new XmlSerializer (typeof(PlayerData[]));
        PlayerData[] datas;
        using (FileStream fs = new FileStream (DataFolder + "\\playerData_" + team.ToString () + ".xml", FileMode.Open)) {
            datas = (PlayerData[])serializer.Deserialize (fs);
        }
        PlayerRecord[] data = new PlayerRecord[datas.Length];
        for (int i=0; i<data.Length; i++) {
            data[i] = new PlayerRecord ();
            data[i].HomePlayer = datas[i];
            // The team number is not read from the file but set from the argument. The name is
            // built from the player's no.
            data[i].HomePlayer.team = team;
            data[i].HomePlayer.name = Launcher.Loader.FormatSecondLine (data [i].HomePlayer.no);
        }
        Players = data;
        return data;
    }
    public void SavePlayers (int team, PlayerData[] data)
    {
        XmlSerializer serializer;
        //選手データ保存
        serializer = new XmlSerializer (typeof(PlayerData[]));
        FileStream fs_p = new FileStream (DataFolder + "\\playerData_" + team.ToString () + ".xml", FileMode.Create);
        serializer.Serialize (fs_p, data);
        fs_p.Close ();
    }
    //ファイル名から番号取得
    private int getLargeDataNo (string name)
    {
        // For "playerData_12.xml" this keeps "12.xml", then "12", then parses it. With no
        // underscore the whole name is used, and with no dot Substring throws.
        int iribun = name.IndexOf ("_");
        name = name.Substring (iribun + 1);
        iribun = name.IndexOf (".");
        name = name.Substring (0, iribun);
        return Converter.ParseIntSafe (name);
    }
    //ファイル名から名前部分取得
    private string getLargeDataName (string name)
    {
        int iribun = name.IndexOf ("_");
        // Unlike getLargeDataNo, the underscore is kept: "playerData_12.xml" gives "_12".
        name = name.Substring (iribun);
        iribun = name.IndexOf (".");
        name = name.Substring (0, iribun);
        return name;
    }
    //パス区切りを含むか
    private bool getLargeDataFlag (string name)
    {
        // The test is greater than 0, so a backslash as the very first character does not count.
        if (name.IndexOf ("\\") > 0) {
            return true;
        }
        return false;
    }
}
