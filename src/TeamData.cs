namespace BariBariFutsalDataMake
{
    /// <summary>
    /// One team as saved in teamData.xml.
    /// </summary>
    public class TeamData
    {
        public int no;
        public string name;
    }
}
