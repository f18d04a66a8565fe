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
		// An old list is emptied before it is replaced, so any other holder of that list sees it
		// cleared; the node's own list is kept.
		set
		{
			if (value != outputs) outputs.Clear();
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
