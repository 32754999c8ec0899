namespace BariBariFutsalDataMake
{
    /// <summary>
    /// One player as saved in playerData_N.xml.
    /// </summary>
    public class PlayerData
    {
        public int no;
        public int team;
        public string name;
    }
}
