/*
 * Debug tool: OnGUI draws one button per name in animations, and a press plays that state on every
 * Animator under this object.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class TestAnim : MonoBehaviour 
{
	private string[] animations = { "Idle" , "Happy" , "Sad" , "Sleeping" , "Unconfortable" , "Eating" };

	private List<Animator> anim;

	// Use this for initialization
	void Start ()
	{
		anim = GetComponentsInChildren<Animator>().ToList();
	}
	
	private void OnGUI ()
	{
		// anim stays null until Start has run.
		if(anim == null)
			return;

		foreach (string recur in animations)
		{
			if (GUILayout.Button(recur))
			{
				anim.ForEach(x => x.Play(recur));
			}	
		}
		
	}
}
