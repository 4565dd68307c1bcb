/*
 * The player's level, experience and gold, one model shared through GetMod.
 */
public class PlayerMsgModel
{
    private static PlayerMsgModel mod;

    public static PlayerMsgModel GetMod()
    {
        if (mod == null)
        {
            mod = new PlayerMsgModel();
        }
        return mod;
    }

    public int PlayerLevel { get; set; }
    public int PlayerExperience { get; set; }
    public int PlayerFullExperience { get; set; }
    public int GoldNum { get; set; }
}
