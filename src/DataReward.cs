/*
 * A serializable reward entry that holds only its probability, prob.
 */
using System;

[Serializable]
public class DataReward
{
    public float prob;
}
