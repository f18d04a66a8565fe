/*
 * Base popup: Open clones this prefab under a parent and stores the manager to notify on close,
 * and the close button, when set, calls Close.
 */
using System;
using UnityEngine;

public class PopUp : MonoBehaviour
{
	[SerializeField]
	protected ActionUI close;

	protected IPopUpCloseControl ownManager;

	protected virtual void OnEnable()
	{
		if (close != null)
		{
			close.onClickUp += Close;
		}
	}

	protected virtual void OnDisable()
	{
		if (close != null)
		{
			close.onClickUp -= Close;
		}
	}

	public T Open<T>(Transform parent, IPopUpCloseControl popManager) where T : PopUp
	{
		T popUp = Instantiate((T)this, parent);
		popUp.ownManager = popManager;
		return popUp;
	}

	protected virtual void Close(Vector3 position, ActionUI obj)
	{
		Close();
	}

	public virtual void Close()
	{
		// The manager call is wrapped, so a manager that throws or is missing gets logged and the
		// popup is still destroyed.
		try
		{
			ownManager.OnClosePopUp();
		}
		catch (Exception e)
		{
			Debug.LogError(e);
		}
		Destroy(gameObject);
	}
}
