/*
 * Returns a reward on rare calls and null otherwise: Random.Range(1, 60) excludes 60, so 1 in 59
 * calls hit.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class RewardManager : Singleton<RewardManager>
{
    [SerializeField]
    List<DataReward> rewards;

    public DataReward GetRewardForLove()
    {
        int random = UnityEngine.Random.Range(1, 60);
        if (random == 1)
        {
            float[] probList = new float[rewards.Count];
            for (int i = 0; i < rewards.Count; i++)
            {
                probList[i] = rewards[i].prob;
            }
            // probList follows the order of rewards, so the index from Choose maps straight back
            // to a reward.
            return rewards[VALVAVEL_SUtils.Choose(probList)];
        }
        return null;
    }
}
