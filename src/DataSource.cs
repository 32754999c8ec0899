namespace BariBariFutsalDataMake
{
    /// <summary>
    /// Builds the session's teams and players from Launcher.Slots, Labels and Grid. Teams are the
    /// slots up to the first empty one, numbered from 1; each team has the five players of its
    /// grid row, whose cells hold player numbers.
    /// </summary>
    internal sealed class DataSource
    {
        public TeamData[] ReadTeams()
        {
            int count = 0;
            while (count < Launcher.Slots.Length && string.IsNullOrEmpty(Launcher.Slots[count]) == false)
            {
                count++;
            }

            TeamData[] teams = new TeamData[count];
            for (int i = 0; i < count; i++)
            {
                teams[i] = new TeamData();
                teams[i].no = i + 1;
                teams[i].name = Launcher.Labels[i];
            }
            return teams;
        }

        public PlayerData[] ReadPlayers(TeamData team)
        {
            PlayerData[] players = new PlayerData[Launcher.Grid.GetLength(1)];
            for (int i = 0; i < players.Length; i++)
            {
                players[i] = new PlayerData();
                players[i].no = Converter.ParseIntSafe(Launcher.Grid[team.no - 1, i]);
                players[i].team = team.no;
                players[i].name = Launcher.Grid[team.no - 1, i];
            }
            return players;
        }
    }
}
