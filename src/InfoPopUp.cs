/*
 * Drives a pet info panel. Open fills a newly opened copy with the saved name, a localized age
 * label, the photo and the mute state, and it wires the tab buttons. Start then fills the coin and
 * gem labels and the four stat bars from BlackBoard save data. OnEnable and OnDisable pair every
 * BlackBoard, button and database subscription, so the panel follows later changes only while it
 * is active. Views and likes come from the user's social node in the realtime database. A touch
 * keyboard opened by Rename is polled in Update to write the name back to save data.
 */
using System;
using Firebase.Database;
using UnityEngine;

public class InfoPopUp : PopUp {
    [SerializeField] private SpriteText namePix;
    [SerializeField] private ActionUI nameAction;
    [SerializeField] private SpriteRenderer image;
    [SerializeField] private SpriteText age;
    [SerializeField] private SpriteText coins;
    [SerializeField] private SpriteText gems;
    [SerializeField] private SpriteText views;
    [SerializeField] private SpriteText likes;

    [SerializeField] private BaseFill hungry;
    [SerializeField] private SpriteText hungryPercent;
    [SerializeField] private BaseFill happy;
    [SerializeField] private SpriteText happyPercent;
    [SerializeField] private BaseFill healh;
    [SerializeField] private SpriteText healhPercent;
    [SerializeField] private BaseFill energy;
    [SerializeField] private SpriteText energyPercent;

    [SerializeField] private ActionUI home;
    [SerializeField] private ActionUISwap sound;

    [SerializeField] private ActionUI socialButton;
    [SerializeField] private ActionUI infoButton;
    [SerializeField] private ActionUI friendsButton;
    [SerializeField] private ActionUI randomButton;
    [SerializeField] private GameObject preInfo;
    [SerializeField] private GameObject social;
    [SerializeField] private GameObject info;
    [SerializeField] private GameObject friends;

    /// <summary>
    /// Kept from OnEnable so that OnDisable removes the handlers from the same node. It is null
    /// when the manager returns no reference, and then the views and likes labels stay unchanged.
    /// </summary>
    private DatabaseReference reference;
    /// <summary>
    /// Becomes non-null at the first Rename and stays set after that, so Update keeps reading its
    /// text.
    /// </summary>
    private TouchScreenKeyboard keyboard;

    /// <summary>
    /// Configures the instance returned by Open&lt;InfoPopUp&gt;, not the instance this method is
    /// called on, so every field is reached through _infoPopUp. The close handler is added only
    /// when a close button is passed in. The tab handlers are added here, once per opened copy,
    /// rather than in OnEnable.
    /// </summary>
    public InfoPopUp Open(IPopUpCloseControl popManager, Transform parent, ActionUI closeButton, BaseController.PetData data) {
        InfoPopUp _infoPopUp = Open<InfoPopUp>(parent, popManager);
        _infoPopUp.close = closeButton;
        _infoPopUp.namePix.text = BlackBoard.Instance.saveData.name;
        // The age enum is first turned into a localization key by GetKeyAge.
        _infoPopUp.age.text = LocalizationManager.GetLocalizedText(GetKeyAge(data.pixType.age));
        _infoPopUp.image.sprite = data.photo;
        _infoPopUp.sound.SetState(BlackBoard.Instance.saveData.soundMuted);

        if(_infoPopUp.close != null)
        {
            _infoPopUp.close.onClickUp += _infoPopUp.Close;
        }
        _infoPopUp.infoButton.onClickUp += _infoPopUp.InfoButton_onClickUp;
        _infoPopUp.socialButton.onClickUp += _infoPopUp.SocialButton_onClickUp;
        _infoPopUp.friendsButton.onClickUp += _infoPopUp.FriendsButton_onClickUp;
        _infoPopUp.randomButton.onClickUp += _infoPopUp.RandomButton_onClickUp;

        return _infoPopUp;
    }

    /// <summary>
    /// The tabs form two levels. Info and Social hide the first-level preInfo panel, while Friends
    /// and Random hide the social panel. Each handler only toggles visibility and plays the button
    /// sound.
    /// </summary>
    private void InfoButton_onClickUp(Vector3 position, ActionUI obj)
    {
        preInfo.SetActive(false);
        info.SetActive(true);
        Singleton<SoundManager>.Instance.PlayEffect("Button");
    }

    private void SocialButton_onClickUp(Vector3 position, ActionUI obj)
    {
        preInfo.SetActive(false);
        social.SetActive(true);
        Singleton<SoundManager>.Instance.PlayEffect("Button");
    }

    private void FriendsButton_onClickUp(Vector3 position, ActionUI obj)
    {
        social.SetActive(false);
        friends.SetActive(true);
        Singleton<SoundManager>.Instance.PlayEffect("Button");
    }

    /// <summary>
    /// Hides the social panel without showing another one and hands control to the manager's random
    /// house lookup.
    /// </summary>
    private void RandomButton_onClickUp(Vector3 position, ActionUI obj)
    {
        social.SetActive(false);
        Singleton<FireBaseManager>.Instance.GetRandomHouse();
        Singleton<SoundManager>.Instance.PlayEffect("Button");
    }

    /// <summary>
    /// Maps each of the four ages to its key; any other enum value gets string.Empty.
    /// </summary>
    private string GetKeyAge(PixType.Age age) {
        switch (age) {
            case PixType.Age.Egg:
                return "KEY_INFO_EGG";
            case PixType.Age.Baby:
                return "KEY_INFO_BABY";
            case PixType.Age.Teen:
                return "KEY_INFO_TEEN";
            case PixType.Age.Adult:
                return "KEY_INFO_ADULT";
        }
        return string.Empty;
    }
    

    /// <summary>
    /// Writes the current values once, because the OnEnable subscriptions only react to later
    /// changes. Each stat goes both to its fill bar and to its percent label.
    /// </summary>
    private void Start() {
        CoinsChanged(BlackBoard.Instance.saveData.coins);
        GemsChanged(BlackBoard.Instance.saveData.gems);

        hungry.Set(BlackBoard.Instance.saveData.dataPix.hungry);
        happy.Set(BlackBoard.Instance.saveData.dataPix.happy);
        healh.Set(BlackBoard.Instance.saveData.dataPix.heart);
        energy.Set(BlackBoard.Instance.saveData.dataPix.energy);
        SetTextHungryPercent(BlackBoard.Instance.saveData.dataPix.hungry);
        SetTextHappyPercent(BlackBoard.Instance.saveData.dataPix.happy);
        SetTextHeartPercent(BlackBoard.Instance.saveData.dataPix.heart);
        SetTextEnergyPercent(BlackBoard.Instance.saveData.dataPix.energy);

        GameAnalyticsManager.SendDesignEvent(GameAnalyticsManager.Category.navigation, "widget:options");
    }

    /// <summary>
    /// Each += here has a matching -= in OnDisable. Method groups such as hungry.Set produce equal
    /// delegates on both sides, so the removal works. The social reference is looked up again on
    /// each enable.
    /// </summary>
    protected override void OnEnable() {
        BlackBoard.Instance.onCoinsChanged += CoinsChanged;
        BlackBoard.Instance.onGemsChanged += GemsChanged;
        BlackBoard.Instance.onHungryChanged += hungry.Set;
        BlackBoard.Instance.onHungryChanged += SetTextHungryPercent;
        BlackBoard.Instance.onHappyChanged += happy.Set;
        BlackBoard.Instance.onHappyChanged += SetTextHappyPercent;
        BlackBoard.Instance.onHeartChanged += healh.Set;
        BlackBoard.Instance.onHeartChanged += SetTextHeartPercent;
        BlackBoard.Instance.onEnergyChanged += energy.Set;
        BlackBoard.Instance.onEnergyChanged += SetTextEnergyPercent;
        home.onClickUp += GoToMainMenu;
        sound.onClickUp += Mute;
        nameAction.onClickDown += Rename;

        reference = Singleton<FireBaseManager>.Instance.GetSocialTableReference(FireBaseDataBaseManager.UserID);
        if (reference != null) {
            // Firebase raises ValueChanged once with the current value when a handler is attached,
            // and again on each later change, so the counters fill without a separate read.
            reference.Child(FireBaseDataBaseManager.viewsKey).ValueChanged += OnSetViews;
            reference.Child(FireBaseDataBaseManager.likesKey).ValueChanged += OnSetLikes;
        }

        base.OnEnable();
    }

    protected override void OnDisable() {
        BlackBoard.Instance.onCoinsChanged -= CoinsChanged;
        BlackBoard.Instance.onGemsChanged -= GemsChanged;
        BlackBoard.Instance.onHungryChanged -= hungry.Set;
        BlackBoard.Instance.onHungryChanged -= SetTextHungryPercent;
        BlackBoard.Instance.onHappyChanged -= happy.Set;
        BlackBoard.Instance.onHappyChanged -= SetTextHappyPercent;
        BlackBoard.Instance.onHeartChanged -= healh.Set;
        BlackBoard.Instance.onHeartChanged -= SetTextHeartPercent;
        BlackBoard.Instance.onEnergyChanged -= energy.Set;
        BlackBoard.Instance.onEnergyChanged -= SetTextEnergyPercent;
        home.onClickUp -= GoToMainMenu;
        sound.onClickUp -= Mute;
        nameAction.onClickDown -= Rename;
        // Uses the reference stored by the last OnEnable, so the handlers come off the node they
        // were attached to.
        if (reference != null) {
            reference.Child(FireBaseDataBaseManager.viewsKey).ValueChanged -= OnSetViews;
            reference.Child(FireBaseDataBaseManager.likesKey).ValueChanged -= OnSetLikes;
        }

        base.OnDisable();
    }

    /// <summary>
    /// Uses plain ToString, unlike the views and likes labels, which go through FormatText.
    /// </summary>
    private void CoinsChanged(double value) {
        coins.text = value.ToString();
    }

    private void GemsChanged(double value) {
        gems.text = value.ToString();
    }

    /// <summary>
    /// The int cast truncates toward zero: 87.9 shows as 87%, and 99.99 shows as 99%.
    /// </summary>
    private void SetTextHungryPercent(float value) {
        hungryPercent.text = (int)value + "%";
    }

    private void SetTextHappyPercent(float value) {
        happyPercent.text = (int)value + "%";
    }

    private void SetTextEnergyPercent(float value) {
        energyPercent.text = (int)value + "%";
    }

    private void SetTextHeartPercent(float value) {
        healhPercent.text = (int)value + "%";
    }

    private void GoToMainMenu(Vector3 pos, ActionUI obj) {
        BlackBoard.Instance.LoadScene("MainMenu", 0f);
    }

    private void Mute(Vector3 position, ActionUI obj) {
        BlackBoard.Instance.Mute();
        // Shows soundMuted as is, as Open does.
        sound.SetState(BlackBoard.Instance.saveData.soundMuted);
    }

    /// <summary>
    /// Opens the system keyboard seeded with the current name, ASCII-capable and without
    /// autocorrection. The result is not read here; Update polls it.
    /// </summary>
    private void Rename(Vector3 position, ActionUI obj) {
        keyboard = TouchScreenKeyboard.Open(namePix.text, TouchScreenKeyboardType.ASCIICapable, false);
    }

    /// <summary>
    /// Runs every frame. The inequality check means the save data and label are written only when
    /// the keyboard text differs from the shown name.
    /// </summary>
    private void Update()
    {
        if(keyboard != null && namePix.text != keyboard.text)
        {
            BlackBoard.Instance.saveData.name = keyboard.text;
            namePix.text = keyboard.text;
            
        }
    }

    public void OnSetViews(object sender, ValueChangedEventArgs arg) {
        Debug.Log("Upd view" + Convert.ToInt64(arg.Snapshot.Value));
        // The database client returns integers as long; a node that does not exist yet counts 0.
        views.text = VALVAVEL_SUtils.FormatText(Convert.ToInt64(arg.Snapshot.Value));
    }

    /// <summary>
    /// Mirrors OnSetViews for the likes node, including the conversion to long.
    /// </summary>
    public void OnSetLikes(object sender, ValueChangedEventArgs arg) {
        Debug.Log("Upd likes" + Convert.ToInt64(arg.Snapshot.Value));
        likes.text = VALVAVEL_SUtils.FormatText(Convert.ToInt64(arg.Snapshot.Value));
    }
}
