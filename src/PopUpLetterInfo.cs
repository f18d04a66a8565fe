/*
 * Popup with a title and body text; Open writes both on the object it is called on, then clones it
 * under the parent.
 */
using UnityEngine;

public class PopUpLetterInfo : PopUp
{
	[SerializeField]
	private SpriteText title;

	[SerializeField]
	SpriteText text;

	public PopUpLetterInfo Open(IPopUpCloseControl popManager, Transform parent)
	{
		return Open<PopUpLetterInfo>(parent, popManager);
	}

	public PopUpLetterInfo Open(IPopUpCloseControl popManager, Transform parent, string title, string text)
	{
		this.title.text = title;
		this.text.text = text;
		return Open<PopUpLetterInfo>(parent, popManager);
	}
}
