/*
 * Shows another player's profile: name, pet and rooms, plus live view and like counts and a like
 * button. Init must run first. It subscribes to changes of the player's record and of the views
 * and likes entries in their social table, reads the current like state and hooks the like button.
 * OnDestroy removes those same handlers. Every change to the record reloads the whole profile
 * through LoadUser.
 */
using UnityEngine;

public class GameSocialManager : Singleton<GameSocialManager> {
    [SerializeField] VALVAVEL_NodeGraph evolutionTree;
    [SerializeField] Transform pivotPix;
    [SerializeField] BGScroller bgScroller;

    [SerializeField] UISocialController ui;

    VALVAVEL_NodeState currentNode;
    Firebase.Database.DatabaseReference referenceDataBase;
    Firebase.Database.DatabaseReference socialTableReference;
    bool sending;
    GameObject pixGameObject;



    /// <summary>
    /// The reference's Key is used both to find the social table and as the target of like reads
    /// and writes.
    /// </summary>
    public void Init(Firebase.Database.DatabaseReference reference)
    {
        Debug.Log("Init social manager? " + reference);

        referenceDataBase = reference;
        referenceDataBase.ValueChanged += onChange;

        socialTableReference = FireBaseManager.Instance.GetSocialTableReference(referenceDataBase.Key);
        socialTableReference.Child(FireBaseDataBaseManager.viewsKey).ValueChanged += ui.OnSetViews;
        socialTableReference.Child(FireBaseDataBaseManager.likesKey).ValueChanged += ui.OnSetLikes;
        FireBaseManager.Instance.GetLike(referenceDataBase.Key, ui.buttonLike.SetState);
        ui.buttonLike.onClickUp += Ui_buttonLike_onClickUp;
    }



    void OnDestroy()
    {
        referenceDataBase.ValueChanged -= onChange;
        socialTableReference.Child(FireBaseDataBaseManager.viewsKey).ValueChanged -= ui.OnSetViews;
        socialTableReference.Child(FireBaseDataBaseManager.likesKey).ValueChanged -= ui.OnSetLikes;
        ui.buttonLike.onClickUp -= Ui_buttonLike_onClickUp;
    }
    void onChange(object sender, Firebase.Database.ValueChangedEventArgs arg)
    {
        Debug.LogWarning("Actualizadas habitaciones");
        LoadUser(arg.Snapshot);
    }

    void LoadUser(Firebase.Database.DataSnapshot dataSnapshot)
    {
        Debug.Log (dataSnapshot.Child("username").Value);
        User data = User.Deserialize(dataSnapshot);
        ui.SetName(data.username);
        // Picks the first state node whose prefab name equals the stored pix name; non-state nodes
        // are skipped.
        foreach( VALVAVEL_NodeBase evolution in evolutionTree.nodes )
        {
            VALVAVEL_NodeState node = evolution as VALVAVEL_NodeState;
            if(node == null)
            {
                continue;
            }
            if( node.pop != null && node.pop.name == data.pix ) {
                currentNode = node;
                break;
            }
        }

        // currentNode is not cleared when nothing matches, so an earlier match is instantiated
        // again.
        if(currentNode != null)
        {
            InstancePix();
        }

        // Every room in the scroller gets the same stored list and picks its own entry by name.
        foreach(RoomOther room in bgScroller.scrollObjects)
        {
            room.SetDefault(data.rooms);
        }
    }
    void InstancePix()
    {
        // Removing the previous instance first keeps one pet under the pivot across reloads.
        Destroy(pixGameObject);
        pixGameObject = Instantiate(currentNode.pop, pivotPix);
        pixGameObject.SetActive(false);
        var controller = pixGameObject.GetComponent<BaseController>();
        // Lifts the pet by a third of its sprite's pixel height for an egg and by half otherwise:
        // a 96-pixel-tall sprite sits at 32 or 48.
        float height = controller.isEgg ? pixGameObject.GetComponent<SpriteRenderer>().sprite.rect.height / 3 : pixGameObject.GetComponent<SpriteRenderer>().sprite.rect.height / 2;
        pixGameObject.transform.localPosition = new Vector3(0, height, 0);
        pixGameObject.SetActive(true);
        // The controller is only needed to read isEgg; it is removed once the pet is placed.
        Destroy(controller);
    }
    void Ui_buttonLike_onClickUp(Vector3 position, ActionUI obj)
    {
        FireBaseManager.Instance.SetLike(referenceDataBase.Key, ui.buttonLike.SetState);
    }
}
