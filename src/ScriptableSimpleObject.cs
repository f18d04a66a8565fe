/*
 * Asset holding a name and a float value, creatable from the Item/SimpleObject editor menu.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Item/SimpleObject", fileName="Simple Object")]
public class ScriptableSimpleObject : ScriptableObject {

	public string nameObject;
	public float value;

}
