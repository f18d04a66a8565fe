/*
 * Shows a reward sprite and text for one second, then blanks them. A new Init stops the pending
 * clear, so an earlier timer cannot wipe a newer reward.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RewardInfo : Singleton<RewardInfo> {

    [SerializeField]
    private SpriteRenderer rewardInfo;
    [SerializeField]
    private SpriteText text;

    public void Init(Sprite sprite, string text) {
        this.text.text = text;
        rewardInfo.sprite = sprite;
        StopAllCoroutines();
        StartCoroutine(SetDelay());
    }

    private IEnumerator SetDelay() {
        yield return new WaitForSeconds(1f);
        text.text = string.Empty;
        rewardInfo.sprite = null;
    }

}
