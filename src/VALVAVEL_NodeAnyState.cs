using UnityEngine;
using System.Collections.Generic;

public class VALVAVEL_NodeAnyState : VALVAVEL_NodeState, IConectable, IDrawable
{
	public VALVAVEL_NodeAnyState()
	{
		outputs = new List<VALVAVEL_NodeBase>();
	}

	/// <summary>
	/// connectionColor is not virtual, so this only hides it. Code holding a VALVAVEL_NodeState
	/// reference still gets white.
	/// </summary>
	new public Color connectionColor{
		get{
			return Color.blue;
		}
	}
}
