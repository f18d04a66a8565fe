/*
 * Tutorial step that points the player to the playroom's game button and waits for the mini-game
 * to close. Enter skips straight to PopoTuto when saved progress is already past GameRoom.
 * Otherwise it stores the manager, hides the walk button, locks scrolling and the Contain panel,
 * and subscribes two handlers. The press handler only reports analytics, while closing the
 * mini-game advances progress and moves to PopoTuto. Exit removes both subscriptions and
 * re-enables what Enter hid.
 */
using FSM;
using UnityEngine;

public sealed class GameTuto : StateBase<GameTuto>, FSMState<TutorialManager>
{
    private TutorialManager _entity;
    public GameTuto()
    {
    }
    
    public void Enter(TutorialManager entity)
    {
        if (SingletonScriptableObject<BlackBoard>.Instance.saveData.tutorialState>TutorialState.GameRoom)
        {
        entity.ChangeState(PopoTuto.Instance);
        return;
        }
        // _entity is set only on the path that does not skip, so ButtonPressed relies on Enter
        // having got past the progress check.
        _entity = entity;
        entity.Anim.Play("GameTouch");
        Singleton<GameManager>.Instance.uiController.bgActionUI.game.onClickUp += MemoriGamePressed;
        Singleton<PopUpManager>.Instance.onCloseMiniGame += ButtonPressed;
        Singleton<GameManager>.Instance.uiController.bgActionUI.paseo.gameObject.SetActive(false);
        Singleton<GameManager>.Instance.uiController.bgScroller.GoToRoom(TypeRooms.Playroom);
        Singleton<GameManager>.Instance.uiController.ActiveScroller(false);
        Singleton<GameManager>.Instance.uiController.Contain.SetActive(false);
        GameAnalyticsManager.SendFTUE(GameAnalyticsManager.FTUE.Room_playroom);
    }

    public void Execute(TutorialManager entity)
    {

    }

    public void Exit(TutorialManager entity)
    {
        Singleton<GameManager>.Instance.uiController.bgActionUI.game.onClickUp -= MemoriGamePressed;
        Singleton<PopUpManager>.Instance.onCloseMiniGame -= ButtonPressed;
        Singleton<GameManager>.Instance.uiController.bgActionUI.paseo.gameObject.SetActive(true);
        Singleton<GameManager>.Instance.uiController.ActiveScroller(true);
        Singleton<GameManager>.Instance.uiController.Contain.SetActive(true);
    }

    private void MemoriGamePressed(Vector3 position, ActionUI obj)
    {
        GameAnalyticsManager.SendFTUE(GameAnalyticsManager.FTUE.Tutorial_play_start);
        GameAnalyticsManager.SendFTUE(GameAnalyticsManager.FTUE.Tutorial_play_game);
    }

    private void ButtonPressed()
    {
        SaveData data = SingletonScriptableObject<BlackBoard>.Instance.saveData;
        // Moves progress one enum value forward; with progress at GameRoom it becomes the next
        // value, which is past GameRoom, so a later Enter takes the skip branch.
        data.tutorialState = data.tutorialState + 1;
        _entity.ChangeState(PopoTuto.Instance);
    }
}
