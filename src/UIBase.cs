/*
 * Serves as the base for UI panels. It keeps a static list of live panels sorted by Depth and
 * moves each panel's transform among its siblings to match that order. It also looks up the
 * "child" and "mask" sub-transforms once, which subclasses switch on and off to show or hide.
 * HidenAll broadcasts the message that every root panel hides on.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UIBinding;
using UnityEngine;

public abstract class UIBase : MonoBehaviourContext
{
	private static List<UIBase> AllUI
	{
		get
		{
			if (UIBase.allUI == null)
			{
				UIBase.allUI = new List<UIBase>();
			}
			return UIBase.allUI;
		}
	}

	protected Transform Child
	{
		get
		{
			// The flag limits the search to one attempt. If no "child" exists, later calls return
			// null without searching again.
			if (this.child == null && !this.FindChild)
			{
				this.FindChild = true;
				this.child = base.transform.Find("child");
			}
			return this.child;
		}
	}

	protected Transform Mask
	{
		get
		{
			if (this.mask == null && !this.FindMask)
			{
				this.FindMask = true;
				this.mask = base.transform.Find("mask");
			}
			return this.mask;
		}
	}

	protected void SetDepth()
	{
		// For example, with listed depths 0, 5 and 10, a panel of depth 7 takes the sibling index
		// of the depth-10 panel and is inserted before it, and a panel of depth 12 goes after the
		// last one. Equal depths land after existing panels because the test is strictly greater.
		if (UIBase.AllUI.Count == 0)
		{
			base.transform.SetSiblingIndex(0);
			UIBase.AllUI.Add(this);
			return;
		}
		for (int i = 0; i < UIBase.AllUI.Count; i++)
		{
			if (UIBase.AllUI[i].Depth > this.Depth)
			{
				int siblingIndex = UIBase.AllUI[i].transform.GetSiblingIndex();
				this.OriginIndex = siblingIndex;
				base.transform.SetSiblingIndex(siblingIndex);
				UIBase.AllUI.Insert(i, this);
				return;
			}
			if (i == UIBase.AllUI.Count - 1)
			{
				int siblingIndex = UIBase.AllUI[i].transform.GetSiblingIndex() + 1;
				this.OriginIndex = siblingIndex;
				base.transform.SetSiblingIndex(siblingIndex);
				UIBase.AllUI.Add(this);
				return;
			}
		}
	}

	/// <summary>
	/// A destroyed panel leaves the list, so later panels never sort against it.
	/// </summary>
	protected virtual void OnDestroy()
	{
		UIBase.AllUI.Remove(this);
	}

	public static void HidenAll()
	{
		Messenger.Broadcast(Constant.MSG_DisaleAllRootUI);
	}

	private static List<UIBase> allUI;

	[SerializeField]
	protected int Depth;

	private Transform child;

	private bool FindChild;

	private bool FindMask;

	private Transform mask;

	private int OriginIndex;
}
