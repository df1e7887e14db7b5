/*
 * Holds app settings as a ScriptableObject asset that is loaded lazily from Resources under the
 * class's own name. It covers which server to use, whether logging and Android update checks are
 * on, a device-number prefix, a default avatar sprite and an array of role prefabs. ServerAddr
 * maps the serialized Server choice onto one of three serialized addresses, and GetARole fits any
 * requested index into the prefab array.
 */
using Common.Utils;
using UnityEngine;

public class Configuration : ScriptableObject
{
    private static Configuration instance;
    /// <summary>
    /// 设置正式服
    /// </summary>
    public void SetNormalServer()
    {
        Server = IP.Formal;
    }
    public void SetNormalDeviceHead()
    {
        deviceHead =string.Empty;
    }
    public static Configuration Instance
    {
        get
        {
            if (instance==null)
            {
                // Resources.Load returns null when no asset of this name is in a Resources folder,
                // so instance stays null and the next access tries again.
                instance = Resources.Load<Configuration>(typeof(Configuration).Name);
            }
            return instance;
        }
    }
    public bool A_NeedLog
    {
        get { return NeedLog; }
    }

    public bool AndroidCheckUpdata
    {
        get { return CheckUpdata; }
    }
    [SerializeField, Header("本地服")]
    string LocalServerAddr = "http://192.168.1.7:9220";
    [SerializeField,Header("测试服")]  
    string TestServerAddr = "http://test.example:9220";
    [SerializeField, Header("正式服")]
    string FormalServerAddr = "https://game.example";
    public string ServerAddr
    {
        get
        {
            if (Server==IP.Local)
            {
                return LocalServerAddr;
            }
            else if(Server==IP.Test)
            {
                return TestServerAddr;
            }
            else 
            {
                // Any Server value other than Local or Test falls through to the formal address.
                return FormalServerAddr;
            }
        }
    }
    [SerializeField,Header("服务器")]
    private IP Server;
    [SerializeField, Header("是否需要日志")]
    private bool NeedLog;
    [SerializeField, Header("安卓是否检查更新")]
    private bool CheckUpdata;


    [SerializeField,Tooltip("设备号 头")]
    string deviceHead = "";
    public string A_DeviceHead
    {
        get
        {
            return deviceHead;
        }
    }

    [SerializeField, Tooltip("默认头像")]
    private Sprite defaultIcon;
    public Sprite A_DefaultIcon
    {
        get
        {
            return defaultIcon;
        }
    }
    //-------------------------------------------美女模型 预制体
    [SerializeField]
    private GameObject[] Mens;
    public GameObject GetARole(int index)
    {
        // Negative indices become 0 and indices past the end wrap by modulo: index 7 with 3
        // prefabs gives 1. With an empty array the modulo throws DivideByZeroException.
        index = index < 0 ? 0 : index;
        if (index >= Mens.Length)
        {
            int curindex = index % Mens.Length;
            Debug.Log(string.Format("请求的下标不存在:{0} 已自动替换为存在的下标:{1}", index, curindex));
            Debug.Log(string.Format("请求的下标不存在:{0} 已自动替换为存在的下标:{1}", index, curindex));
            index = curindex;
        }
        return Mens[index];
    }

}
