/*
 * Turns pet controllers into static book entries: pets listed in petBook in the save data appear
 * in color and animate, while the others appear as black silhouettes with the animator off.
 */
using UnityEngine;
using LitJson;

public class PetForBook : BaseController
{
	private SpriteRenderer sr;

	public PetForBook(PetData data){
		this.data = data;
	}

	/// <summary>
	/// Adds the book component to the same GameObject, copies data across and destroys the original
	/// controller.
	/// </summary>
	public static PetForBook SwitchComponent(BaseController where){
		var bookPet =  where.gameObject.AddComponent<PetForBook>();
		bookPet.data = where.data;	
		Destroy(where);
		return bookPet;	
	}

	protected override void Awake() {
		base.Awake();
		this.sr = GetComponent<SpriteRenderer>();

	}

	protected override void Start() {
		if(SingletonScriptableObject<BlackBoard>.Instance.saveData.petBook.Contains(data.pixType)){
			sr.color = Color.white;
			anim.enabled = true;
		}
		else
		{
			sr.color = Color.black;
			anim.enabled = false;
		}
	}

    protected override void OnEnable() {

    }

	protected override void OnDisable() {

	}

	protected override void Update () {

	}
}
