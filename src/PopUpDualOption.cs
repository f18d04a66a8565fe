/*
 * Popup with two texts and an extra OK button. OK calls OnOkPopUp on the manager and destroys the
 * popup without calling OnClosePopUp, while the close button goes through the base Close.
 */
using UnityEngine;

public class PopUpDualOption : PopUp
{
	[SerializeField]
	private ActionUI OkButton;

	[SerializeField]
	SpriteText text;
	
	[SerializeField]
	SpriteText text2;

	protected override void OnEnable()
	{
		base.OnEnable();

		OkButton.onClickUp += Ok;
	}

	protected override void OnDisable()
	{
		base.OnDisable();

		OkButton.onClickUp -= Ok;
	}

	public PopUpDualOption Open(IPopUpCloseControl popManager, Transform parent)
	{
		return Open<PopUpDualOption>(parent, popManager);
	}

	public PopUpDualOption Open(IPopUpCloseControl popManager, Transform parent, string text)
	{
		// The text is written on the object Open is called on, before cloning, so the clone starts
		// with it.
		this.text.text = text;
		return Open<PopUpDualOption>(parent, popManager);
	}

	public PopUpDualOption Open(IPopUpCloseControl popManager, Transform parent, string text, string text2)
	{
		this.text.text = text;
		this.text2.text = text2;
		return Open<PopUpDualOption>(parent, popManager);
	}

	private void Ok(Vector3 pos, ActionUI obj)
	{
		ownManager.OnOkPopUp();
		Destroy(gameObject);
	}
}
