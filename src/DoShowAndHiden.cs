/*
 * When Do is called, activates every object in one inspector list, deactivates every object in
 * another, then fires a UnityEvent.
 */
using System;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.Events;

public class DoShowAndHiden : MonoBehaviour
{
	[SerializeField]
	private GameObject[] Shows;
	[SerializeField]
	private GameObject[] Hidens;
	[Serializable]
	public class OnCompleteEvent : UnityEvent { }

	[FormerlySerializedAs("onComplete")]
	[SerializeField]
	private DoShowAndHiden.OnCompleteEvent m_OnComplete = new DoShowAndHiden.OnCompleteEvent();
	public OnCompleteEvent onComplete
	{
		get { return m_OnComplete; }
		set { m_OnComplete = value; }
	}

	/// <summary>
	/// Shows runs before Hidens, so an object listed in both ends up inactive. Null entries are
	/// skipped, and onComplete fires only after both lists are applied.
	/// </summary>
	public void Do()
	{
		for (int i = 0; i < Shows.Length ; i++)
		{
			if (Shows[i] != null)
			{
				Shows[i].SetActive(true);
			}
		}
		for (int i = 0; i < Hidens.Length; i++)
		{
			if (Hidens[i] != null)
			{
				Hidens[i].SetActive(false);

			}
		}
		m_OnComplete.Invoke();
	}
}
