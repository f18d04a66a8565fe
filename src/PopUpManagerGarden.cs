/*
 * Counterpart of PopUpManager with its own singleton instance, offering a dual-choice pop-up, the
 * seeds shop and the micro-pay shop. Each method closes the tracked pop-up, stores the callbacks,
 * opens the prefab under parentOfPopUp and tracks it as activePopUp.
 */
using UnityEngine;
using System;

public class PopUpManagerGarden : PopUpManagerBase<PopUpManagerGarden>
{
    [PrefabDropdown("PrefabsAndPopUps")]
    [SerializeField] private PopUpDualOption dualOption;

    [PrefabDropdown("PrefabsAndPopUps")]
    [SerializeField] private SeedsPopUp seedPopUp;
    [PrefabDropdown("PrefabsAndPopUps")]
    [SerializeField] private MicroPayPopUp microPayPopUp;

    public PopUpDualOption ShowPopUpDualOption(System.Action onOk, System.Action onClose, string text = "", string text2 = "")
    {
        CloseActivePopUp();
        okAction = onOk;
        closeAction = onClose;
        activePopUp = dualOption.Open(PopUpManagerGarden.Instance, parentOfPopUp, text, text2);
        return (PopUpDualOption)activePopUp;
    }

    public SeedsPopUp OpenSeedsShop(System.Action onClose, PlantPot target)
    {
        CloseActivePopUp();
        closeAction = onClose;
        // SeedsPopUp.Open takes the parent before the manager, the reverse of the other Open
        // calls, plus the target pot.
        activePopUp = seedPopUp.Open(parentOfPopUp, PopUpManagerGarden.Instance, target);
        return (SeedsPopUp)activePopUp;
    }

    public MicroPayPopUp OpenMicroShop(System.Action onClose, ActionUI closeButton, bool isHardCoin)
    {
        CloseActivePopUp();
        closeAction = onClose;
        activePopUp = microPayPopUp.Open(PopUpManagerGarden.Instance, parentOfPopUp, closeButton, isHardCoin);
        return (MicroPayPopUp)activePopUp;
    }
}
