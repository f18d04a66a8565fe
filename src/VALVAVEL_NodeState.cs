/*
 * A graph state node that adds a list of Connections, each pairing a target node with its own
 * condition list. It also holds probability values whose tooltips describe a random pick and its
 * increase for qualities Q1 to Q3. Its Outputs setter replaces the list directly, and its
 * connection colour is white.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Assertions;

[System.Serializable]
public struct Connections
{
	public VALVAVEL_NodeBase output;
	public List<VALVAVEL_Variables> conditions;

	/// <summary>
	/// Only a value built with this constructor has a list for SetCondition to add to;
	/// default(Connections) leaves conditions null. A copied struct shares the same list, so adding
	/// conditions through a copy still changes the stored entry.
	/// </summary>
	public Connections(VALVAVEL_NodeBase _output)
	{
		this.output = _output;
		this.conditions = new List<VALVAVEL_Variables>();
	}

	public void SetCondition(ref string _name, bool _value)
	{
		conditions.Add(new VALVAVEL_Variables(ref _name, _value));
	}
}

public class VALVAVEL_NodeState : VALVAVEL_NodeBase, IConectable, IDrawable
{
	public List<Connections> connections;
	public GameObject pop;
	[Tooltip("Probabilidad de que salga en el random")]
	public float probability;
	[Tooltip("Aumento de la probabilidad en las calidades Q1")]
	public float q1;
	[Tooltip("Aumento de la probabilidad en las calidades Q2")]
	public float q2;
	[Tooltip("Aumento de la probabilidad en las calidades Q3")]
	public float q3;
	
	public List<VALVAVEL_NodeBase>  Outputs
	{
		get{return outputs;}
		set{outputs = value;}
	}
	public bool findTransition
	{
		get{return _findTransition;}
		set{_findTransition = value;}
	}

	public Color connectionColor{
		get{
			return Color.white;
		}
	}

	[SerializeField]
	[HideInInspector]
	private IPop ipop;
	private GameObject popUp;

}
