using UnityEngine;
using System.Collections.Generic;

public class VALVAVEL_EntryNode : VALVAVEL_NodeBase, IConectable, IDrawable
{
	public bool findTransition
	{
		get{return _findTransition;}
		set{_findTransition = value;}
	}

	public List<VALVAVEL_NodeBase> Outputs
	{
		get{return outputs;}
		// The old list is emptied before it is replaced, so any other holder of that list sees it
		// cleared.
		set
		{
			outputs.Clear();
			outputs = value;
		}
	}

	public VALVAVEL_EntryNode()
	{
		outputs = new List<VALVAVEL_NodeBase>();
	}

	public Color connectionColor{
		get{
			return Color.green;
		}
	}
}
