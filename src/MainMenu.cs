/*
 * Drives the main menu: wires the menu buttons to play, the pixbook and about panels, a help page
 * and Facebook login or logout. Opening a panel hides the buttons and subscribes a back handler to
 * both its back button and the Escape event; the handler unsubscribes itself when the panel
 * closes. Escape goes back from an open panel or quits the app when none is open. The two Facebook
 * buttons are toggled so only one of them shows, following the login state.
 */
using UnityEngine;



public class MainMenu : MonoBehaviour
{
    [SerializeField] private GameObject logo;
    [SerializeField] private ActionUI play;
    [SerializeField] private ActionUI pixbook;
    [SerializeField] private ActionUI faq;
    [SerializeField] private ActionUI about;
    [SerializeField] private ActionUI facebook;
    [SerializeField] private ActionUI facebookDes;
    [SerializeField] private GameObject buttonsObject;
    [SerializeField] private GameObject pixBookObject;
    [SerializeField] private ActionUI backPixBook;
    [SerializeField] private GameObject aboutObject;
    [SerializeField] private ActionUI backAbout;
    
    /// <summary>
    /// Holds the back action of the open panel; while null, Escape quits the app.
    /// </summary>
    private event System.Action onEscPressed;
    BlackBoard blackBoard;
    private void Awake()
    {
        blackBoard = BlackBoard.Instance;
        // Passes null because AuthCallback reads FB.IsLoggedIn rather than the result, setting the
        // right Facebook button at start.
        AuthCallback(null);
    }

    private void Start()
    {
        GameAnalyticsManager.SendDesignEvent(GameAnalyticsManager.Category.navigation, "app:main_menu");
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (onEscPressed != null)
                onEscPressed();
            else
                Exit();
        }
    }

    /// <summary>
    /// Paired with OnDisable, so a disabled menu reacts to no clicks.
    /// </summary>
    private void OnEnable()
    {
        play.onClickUp += Play;
        pixbook.onClickUp += PixBook;
        faq.onClickUp += Faq;
        about.onClickUp += About;
        facebook.onClickUp += Facebook_onClickUp;
        facebookDes.onClickUp += FacebookDes_onClickUp;
    }

    private void OnDisable()
    {
        play.onClickUp -= Play;
        pixbook.onClickUp -= PixBook;
        faq.onClickUp -= Faq;
        about.onClickUp -= About;
        facebook.onClickUp -= Facebook_onClickUp;
        facebookDes.onClickUp -= FacebookDes_onClickUp;
    }

    private void Facebook_onClickUp(Vector3 position, ActionUI obj)
    {
        FBManager.Instance.Login(AuthCallback);
    }

    private void FacebookDes_onClickUp(Vector3 position, ActionUI obj)
    {
        // The buttons swap only when LogOut calls back.
        FBManager.Instance.LogOut(() => SetFacebookButon(false));
    }

    private void AuthCallback(Facebook.Unity.ILoginResult result)
    {
        SetFacebookButon(Facebook.Unity.FB.IsLoggedIn);
    }

    private void SetFacebookButon(bool isLoged)
    {
        facebook.gameObject.SetActive(!isLoged);
        facebookDes.gameObject.SetActive(isLoged);
    }

    private void Play(Vector3 pos, ActionUI obj)
    {
        SoundManager.Instance.PlayEffect("Button");
        blackBoard.LoadScene("Game", 0);
    }

    private void PixBook(Vector3 pos, ActionUI obj)
    {
        logo.SetActive(false);
        buttonsObject.SetActive(false);
        pixBookObject.SetActive(true);
        // Hooked to both the back button and Escape, and unhooked by Back itself, so Escape quits
        // again once the panel is closed.
        backPixBook.onClickDown += Back;
        onEscPressed += Back;
        SoundManager.Instance.PlayEffect("Button");
        GameAnalyticsManager.SendDesignEvent(GameAnalyticsManager.Category.navigation, "app:pixbook");
    }

    private void Faq(Vector3 pos, ActionUI obj)
    {
        SoundManager.Instance.PlayEffect("Button");
        GameAnalyticsManager.SendDesignEvent(GameAnalyticsManager.Category.navigation, "app:help");
        Application.OpenURL("https://www.facebook.com/ExampleGamePage/");
    }

    private void About(Vector3 pos, ActionUI obj)
    {
        buttonsObject.SetActive(false);
		aboutObject.SetActive(true);
        backAbout.onClickDown += BackAbout;
        onEscPressed += BackAbout;
        SoundManager.Instance.PlayEffect("Button");
        GameAnalyticsManager.SendDesignEvent(GameAnalyticsManager.Category.navigation, "app:about");
    }

    /// <summary>
    /// Matches the ActionUI handler signature so the button and Escape share one Back.
    /// </summary>
    private void Back(Vector3 pos, ActionUI obj) 
    {
        Back();
    }

    private void Back()
    {
        pixBookObject.SetActive(false);
        logo.SetActive(true);
        buttonsObject.SetActive(true);
        onEscPressed -= Back;
        backPixBook.onClickDown -= Back;
        SoundManager.Instance.PlayEffect("Button");      
    }

    private void BackAbout(Vector3 pos, ActionUI obj)
    {
        BackAbout();
    }

    private void BackAbout()
    {
        buttonsObject.SetActive(true);
        aboutObject.SetActive(false);
        // Unhooking here returns Escape to quitting once the about panel closes.
        onEscPressed -= BackAbout;
        backAbout.onClickDown -= BackAbout;
        SoundManager.Instance.PlayEffect("Button");
    }

    private void Exit()
    {
        Debug.Log("Saliendo de la aplicacion");
        Application.Quit();
    }
}
