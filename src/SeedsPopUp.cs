/*
 * Shows a popup for one plant pot that offers a pot upgrade and a set of seeds. Open creates the
 * instance and stores the target pot, which Start reads to price the next upgrade level and to
 * disable seeds the pot can't take yet. Both kinds of button go through the shared confirmation
 * dialog: a seed is paid for inside the dialog's accept callback, while the upgrade price is
 * checked before the dialog opens. Accepting either one closes the popup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SeedsPopUp : PopUp
{
    [SerializeField]
    StaticButtonShop plantPotUpgrade;
    [SerializeField]
    List<StaticButtonShop> buttons;
    [SerializeField]
    ConfirmationSeed confirmation;

    /// <summary>
    /// Pot this popup acts on; it is set only through Open and read by Start and by both click
    /// handlers.
    /// </summary>
    PlantPot target;

    #region Logic
    /// <summary>
    /// Returns the new instance, not this, and target is set on that instance, so callers must use
    /// the returned popup.
    /// </summary>
    public SeedsPopUp Open(Transform parent, IPopUpCloseControl popManager, PlantPot target)
    {
        SeedsPopUp ins = Open<SeedsPopUp>(parent, popManager);
        ins.target = target;
        return ins;
    }

    void Start()
    {
        // levels[target.Level] holds the sprite and price of the next upgrade, so a Level equal to
        // levels.Count means the pot is at its top level and the else branch shows MAX.
        PlantPotScriptable data = plantPotUpgrade.data as PlantPotScriptable;
        if(target.Level < data.levels.Count)
        {
            plantPotUpgrade.SetIcon(data.levels[target.Level].realSprite);
            plantPotUpgrade.SetPrice(data.levels[target.Level].value.ToString());
            foreach(var button in buttons)
            {
                // A seed is disabled when the pot is at level 0, or when its quality as an int is
                // at least the pot's Level; at Level 2, qualities 0 and 1 stay usable and 2 or
                // more are disabled.
                if(target.Level == 0 || (int)button.data.quality >= target.Level)
                {
                    button.EnableButton(false);
                }
            }
        }
        else
        {
            plantPotUpgrade.EnableButton(false);
            plantPotUpgrade.SetPrice("MAX");
        }

    }

    /// <summary>
    /// Handlers are added here and removed in OnDisable, so re-enabling the popup never stacks
    /// duplicate subscriptions.
    /// </summary>
    protected override void OnEnable()
    {
        base.OnEnable();
        plantPotUpgrade.onClickUp += ButtonUpgradePressed;
        foreach(StaticButtonShop button in buttons)
        {
            button.onClickUp += ButtonPressed;
        }
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        plantPotUpgrade.onClickUp -= ButtonUpgradePressed;
        foreach (StaticButtonShop button in buttons)
        {
            button.onClickUp -= ButtonPressed;
        }
    }

    void ButtonPressed(Vector3 pos, ActionUI obj)
    {
        var button = obj as ButtonShop;
        var seed = button.data as SeedScriptable;
        string timeToMature;
        string timeToDie;
        DateTime time;
        

        // Minutes are added to a zero DateTime so that the span gives whole hours and Minute gives
        // the remainder: 90 minutes prints 1:30 and 1500 minutes prints 25:00.
        time = new DateTime();
        time = time.AddMinutes(seed.minutesToMadure);
        timeToMature = string.Format("{0}:{1}", (int)(time - new DateTime()).TotalHours, time.Minute.ToString("00"));

        time = new DateTime();
        time = time.AddMinutes(seed.minutesToDie);
        timeToDie = string.Format("{0}:{1}", (int)(time - new DateTime()).TotalHours, time.Minute.ToString("00"));

        string mainText = LocalizationManager.GetLocalizedText("KEY_GARDEN_QUESTION_SEED");
        string firstText = LocalizationManager.GetLocalizedText("KEY_GARDEN_SEED_TEXT1")+" "+ timeToMature;
        string secondText = LocalizationManager.GetLocalizedText("KEY_GARDEN_SEED_TEXT2")+" "+ timeToDie;

        //Confirmacion
        confirmation.Open(mainText, firstText, secondText, () =>
          {
              // Coins are read when the player accepts, not when the seed is clicked; if there are
              // not enough, a note is shown and the popup stays open.
              if (SingletonScriptableObject<BlackBoard>.Instance.GetCoins(seed.typeCoin) >= seed.value)
              {
                  // Coins are taken only when PlantSeed reports success, but the popup closes
                  // either way.
                  if (target.PlantSeed(button.data as SeedScriptable))
                      SingletonScriptableObject<BlackBoard>.Instance.SetCoins(seed.typeCoin, -seed.value);
                  Close();
              }
              else
              {
                  NotesManager.Instance.SetText(LocalizationManager.GetLocalizedText("KEY_NOTE_INSUFFICIENT") + " " + LocalizationManager.GetLocalizedText("KEY_NOTE_COINS"), true);

              }
          });
    }

    void ButtonUpgradePressed(Vector3 pos, ActionUI obj)
    {
        var button = obj as StaticButtonShop;
        PlantPotScriptable ppS = button.data as PlantPotScriptable;
        // The current level's price is compared against soft coins only; indexing
        // levels[target.Level] relies on Start having disabled this button once Level reached
        // levels.Count.
        if(ppS.levels[target.Level].value <= SingletonScriptableObject<BlackBoard>.Instance.GetCoins(TypeCoin.Soft))
        {
            string mainText;
            string firstText;
            string secondText;
            // Level 0 uses its own question and leaves the second line empty; later levels show
            // the cut to mature time and the added time to die, both taken from the current level
            // entry.
            if(target.Level == 0)
            {
                mainText = LocalizationManager.GetLocalizedText("KEY_GARDEN_QUESTION_1");
                firstText = LocalizationManager.GetLocalizedText("KEY_GARDEN_TEXT1_1");
                secondText = string.Empty;
            }
            else
            {
                mainText = LocalizationManager.GetLocalizedText("KEY_GARDEN_QUESTION_2");
                firstText = LocalizationManager.GetLocalizedText("KEY_GARDEN_TEXT1_2") + " -" + ppS.levels[target.Level].reduceTimeToMaturePercent+"%";
                secondText = LocalizationManager.GetLocalizedText("KEY_GARDEN_TEXT2_2") + " +" + ppS.levels[target.Level].incrementTimeToDiePercent + "%";
            }
            confirmation.Open(mainText, firstText, secondText, () =>
            {
                // LevelUp pays the level.
                target.LevelUp();
                Close();
            });




        }
        else
        {
            NotesManager.Instance.SetText(LocalizationManager.GetLocalizedText("KEY_NOTE_INSUFFICIENT") + " " + LocalizationManager.GetLocalizedText("KEY_NOTE_COINS"), true);
        }
    }

}
    #endregion
