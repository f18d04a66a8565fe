/*
 * On awake, swaps the controller on every child of pixContainer for a PetForBook entry.
 */
using UnityEngine;

public class PixBook : MonoBehaviour
{
    [SerializeField]
    private Transform pixContainer;

	private void Awake() {
		for (int i = 0; i < pixContainer.childCount; i++)
		{
			var go = pixContainer.GetChild(i).gameObject;
			var component = go.GetComponent<BaseController>();
			PetForBook.SwitchComponent(component);
		}
	}
}
