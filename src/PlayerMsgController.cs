/*
 * Drives a level and gold tracker in PlayerMsgModel. Start resets it to level 1, 0 experience, a
 * threshold of 100 and no gold, and each click adds experience.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerMsgController : MonoBehaviour
{
    public static PlayerMsgController controller;

    private int levelUpValue = 20; //升级需要的经验值

    void Awake()
    {
        controller = this;
    }
    void Start()
    {
        PlayerMsgModel.GetMod().PlayerLevel = 1;//玩家等级1级
        PlayerMsgModel.GetMod().PlayerExperience = 0;//玩家等级经验
        PlayerMsgModel.GetMod().PlayerFullExperience = 100;//玩家满级的等级经验
        PlayerMsgModel.GetMod().GoldNum = 0;//金币数量
    }


    public void OnExperienceUpButtonClick() ///增加经验值
    {
        PlayerMsgModel.GetMod().PlayerExperience += levelUpValue;
        if (PlayerMsgModel.GetMod().PlayerExperience >= PlayerMsgModel.GetMod().PlayerFullExperience) ///升级
        {
            PlayerMsgModel.GetMod().PlayerLevel++;
            // Experience is not reset on level-up, and the threshold grows by 200 × the new level.
            // Five clicks of 20 reach 100, giving level 2, threshold 500 and a step of 40.
            PlayerMsgModel.GetMod().PlayerFullExperience += 200 * PlayerMsgModel.GetMod().PlayerLevel;
            levelUpValue += 20;
            if (PlayerMsgModel.GetMod().PlayerLevel % 3 == 0)/// 每升3级就给加100*等级的金币
            {
                PlayerMsgModel.GetMod().GoldNum += 100 * PlayerMsgModel.GetMod().PlayerLevel;
            }
        }
    }

}
