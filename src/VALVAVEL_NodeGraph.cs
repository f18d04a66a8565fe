#if UNITY_EDITOR
using UnityEditor;
#endif
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class VALVAVEL_NodeGraph : ScriptableObject
{
	public string graphName = "New Graph";
	public GameObject ownGO;
	public VALVAVEL_EntryNode entryNode;
	public VALVAVEL_NodeAnyState anyNode;
	public List<VALVAVEL_NodeBase> nodes;
	public List<VALVAVEL_Variables> variables;
	public VALVAVEL_NodeBase selectedNode;
	public bool wantsConnection;
	public VALVAVEL_NodeState connectionNone;

	[SerializeField]protected GraphType _graphType;
	protected int indexNodeSelected;
	protected int lastIndexNodeSelected;

	public bool showProperties;
	public bool focused;
	public bool attached;

	public GraphType graphType
	{
		get{return _graphType;}
		set{_graphType = value;}
	}

	public int IndexNodeSelected
	{
		get{return indexNodeSelected;}
		set
		{
			lastIndexNodeSelected = indexNodeSelected;
			indexNodeSelected = value;
		}
	}

	public VALVAVEL_NodeGraph()
	{
		nodes = new List<VALVAVEL_NodeBase>();
		variables = new List<VALVAVEL_Variables>();
	}
}
