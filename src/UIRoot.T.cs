/// <summary>
/// Provides the base for a panel opened with no argument, with one static instance per closed type
/// recorded in Awake. Awake also places the panel by depth and subscribes it to its own show and
/// hide keys plus the shared hide-all message. The static Active and Disable broadcast those keys.
/// Showing happens only if a child exists and is inactive, in the order OnUIShowBefor, mask, child,
/// OnUIShow. Hiding follows the same order with the hide hooks. ActiveIs falls back to the root
/// object when there is no child.
/// </summary>
public abstract class UIRoot<T> : UIBase where T : UIBase
{
	private static UIRoot<T> instance;

	public static string ShowUIKey
	{
		get
		{
			return Constant.GetShowUIKey(typeof(T));
		}
	}

	public static string HidenUIKey
	{
		get
		{
			return Constant.GetHidenUIKey(typeof(T));
		}
	}

	public static string UpdateUIKey
	{
		get
		{
			return string.Format("UpdateUI_{0}", typeof(T));
		}
	}

	public static bool ActiveIs
	{
		get
		{
			if (UIRoot<T>.instance.Child != null)
			{
				return UIRoot<T>.instance.Child.gameObject.activeInHierarchy;
			}
			return UIRoot<T>.instance.gameObject.activeInHierarchy;
		}
	}

	protected virtual void Awake()
	{
		UIRoot<T>.instance = this;
		this.SetDepth();
		Messenger.AddListener(UIRoot<T>.ShowUIKey, this.ShowUI);
		Messenger.AddListener(Constant.MSG_DisaleAllRootUI, this.HidenUI);
		Messenger.AddListener(UIRoot<T>.HidenUIKey, this.HidenUI);
	}

	protected virtual void ShowUI()
	{
		if (this.Child != null && !this.Child.gameObject.activeSelf)
		{
			this.OnUIShowBefor();
			if (this.Mask != null)
			{
				this.Mask.gameObject.SetActive(true);
			}
			this.Child.gameObject.SetActive(true);
			this.OnUIShow();
		}
	}

	protected virtual void OnUIShowBefor()
	{
	}

	protected virtual void OnUIShow()
	{
	}

	protected virtual void HidenUI()
	{
		if (this.Child != null && this.Child.gameObject.activeSelf)
		{
			this.OnUIHidenBefor();
			if (this.Mask != null)
			{
				this.Mask.gameObject.SetActive(false);
			}
			this.Child.gameObject.SetActive(false);
			this.OnUIHiden();
		}
	}

	protected virtual void OnUIHidenBefor()
	{
	}

	protected virtual void OnUIHiden()
	{
	}

	public static void Active()
	{
		Messenger.Broadcast(UIRoot<T>.ShowUIKey);
	}

	public static void Disable()
	{
		Messenger.Broadcast(UIRoot<T>.HidenUIKey);
	}
}
