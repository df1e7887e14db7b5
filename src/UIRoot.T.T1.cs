/// <summary>
/// Provides the generic base for a panel opened with one argument of type T1. Awake stores the
/// instance in a static field per closed type and sets its depth. It subscribes ShowUI to the
/// type's show key, and HidenUI to both the type's hide key and the shared hide-all message. Active
/// and Disable only broadcast those keys, so callers need no reference. ShowUI acts only when a
/// child exists and is inactive: OnUIShowBefor, mask, child, then OnUIShow. HidenUI mirrors this
/// with its own hooks. ActiveIs reads the stored instance, so Awake must have run.
/// </summary>
public abstract class UIRoot<T, T1> : UIBase where T : UIBase
{
	private static UIRoot<T, T1> instance;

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
			if (UIRoot<T, T1>.instance.Child != null)
			{
				return UIRoot<T, T1>.instance.Child.gameObject.activeInHierarchy;
			}
			return UIRoot<T, T1>.instance.gameObject.activeInHierarchy;
		}
	}

	protected virtual void Awake()
	{
		UIRoot<T, T1>.instance = this;
		this.SetDepth();
		Messenger<T1>.AddListener(UIRoot<T, T1>.ShowUIKey, this.ShowUI);
		Messenger.AddListener(Constant.MSG_DisaleAllRootUI, this.HidenUI);
		Messenger.AddListener(UIRoot<T, T1>.HidenUIKey, this.HidenUI);
	}

	protected virtual void ShowUI(T1 param)
	{
		if (this.Child != null && !this.Child.gameObject.activeSelf)
		{
			this.OnUIShowBefor(param);
			if (this.Mask != null)
			{
				this.Mask.gameObject.SetActive(true);
			}
			this.Child.gameObject.SetActive(true);
			this.OnUIShow(param);
		}
	}

	protected virtual void OnUIShowBefor(T1 param)
	{
	}

	protected virtual void OnUIShow(T1 param)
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

	public static void Active(T1 t1)
	{
		Messenger<T1>.Broadcast(UIRoot<T, T1>.ShowUIKey, t1);
	}

	public static void Disable()
	{
		Messenger.Broadcast(UIRoot<T, T1>.HidenUIKey);
	}
}
