/*
 * Plain data record for one player: home and away PlayerData objects created in the constructor,
 * numeric stats, flags and an optional Partner link. Skill starts at a base of 50 and a maximum of
 * 70. Every other number starts at 0 and every flag at false.
 */
using System.Windows.Forms;
using BariBariFutsalDataMake;

sealed class PlayerRecord
{
    public PlayerData        HomePlayer;
    public PlayerData        AwayPlayer;
    public float             Speed = 0;
    public float             Stamina = 0;
    public bool              IsCaptain = false;
    public int               Goals = 0;
    public int               Assists = 0;
    public int               Age = 0;
    public int               BaseSkill = 50;
    public int               MaxSkill = 70;
    public int               Rating = 0;
    public bool              IsInjured = false;
    public bool              IsSuspended = false;
    public bool              IsStarter = false;
    public int               Position = 0;
    public PlayerRecord      Partner = null;
    public int               Number = 0;

    public PlayerRecord()
    {
        HomePlayer = new PlayerData();
        AwayPlayer = new PlayerData();
    }


}
