/*
 * The base ScriptableObject for nodes of an editable graph, storing the node's rectangle, type,
 * selection flag, outgoing nodes and boolean conditions. ProcessEvents turns a left mouse press
 * into a selection on parentGraph and a right press into the virtual ContextMenu. The style
 * getters read nodeSkin, which this base never assigns, so a subclass must set it first.
 * VALVAVEL_Variables pairs a name with a bool value.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class VALVAVEL_NodeBase : ScriptableObject, IDrawable, ITypeable
{
	[SerializeField]protected Rect _nodeRect;
	[SerializeField]protected NodeType _nodeType;
	protected bool _isSelected;
	public bool _findTransition;
	public string nodeName;
	public VALVAVEL_NodeGraph parentGraph;
	public VALVAVEL_NodeGraph nodeGraph;

	[SerializeField]public List<VALVAVEL_NodeBase> outputs;
	[SerializeField]public List<VALVAVEL_Variables> conditions;
	
	public Rect nodeRect
	{
		get{return _nodeRect;}
		set{_nodeRect = value;}
	}

	public bool isSelected
	{
		get{return _isSelected;}
		set{_isSelected = value;}
	}
	public NodeType nodeType
	{
		get{return _nodeType;}
		set{_nodeType = value;}
	}

	protected GUISkin nodeSkin;

	/// <summary>
	/// Both lists are created here, so every new node starts with empty lists rather than null
	/// ones.
	/// </summary>
	public VALVAVEL_NodeBase()
	{
		outputs = new List<VALVAVEL_NodeBase>();
		conditions = new List<VALVAVEL_Variables>();
	}

	public virtual void UpdateNode (Event e, Rect viewRect)
	{
	}

	protected virtual void ProcessEvents(int id, Event e = null)
	{
		// Without an explicit event, the current IMGUI event is used.
		if (e == null) e = Event.current;
		if (e.button == 0 && e.type == EventType.MouseDown)
		{
			// parentGraph must be set; id becomes the graph's selected index, and its setter keeps
			// the previous index.
			parentGraph.IndexNodeSelected = id;
		}
		if (e.button == 1 && e.type == EventType.MouseDown)
		{
			ContextMenu();
		}
	}

	protected virtual void ContextMenu(){}

	protected virtual GUIStyle GetStyleDefault(){return nodeSkin.GetStyle("NodeDefault");}
	protected virtual GUIStyle GetStyleSelected(){return nodeSkin.GetStyle("NodeSelected");}

	[System.Serializable]
	public class VALVAVEL_NodeOutputState
	{
		public VALVAVEL_NodeBase inputNodeState;
	}

	[System.Serializable]
	public class VALVAVEL_NodeInut
	{
		public bool isOccupied;
		public Rect rectInputFloat;
	}

	[System.Serializable]
	public class  VALVAVEL_NodeOutput
	{
		public bool isOccupied;
	}
}

[System.Serializable]
public struct VALVAVEL_Variables
{
	public string name;
	public bool value;

	public VALVAVEL_Variables(string _name, bool _value)
	{
		this.name = _name;
		this.value = _value;
	}

	/// <summary>
	/// This ref overload assigns the same fields as the other constructor; Connections.SetCondition
	/// calls it with its ref argument.
	/// </summary>
	public VALVAVEL_Variables(ref string _name, bool _value)
	{
		this.name = _name;
		this.value = _value;
	}
}
