/*
 * Keeps the level-dependent role in static state and lets an instance swap it in and stream its
 * camera image. ChangeRole picks a figure config for a level and stores its prefab and callback;
 * ShowNewRole sets a flag that the next FixedUpdate consumes by instantiating the prefab under
 * RoleParent, applying Data_CameraSize, destroying the previous role and invoking the callback.
 * While SetRender(true) holds, each fixed step passes the render texture to the listeners added
 * through AddListener.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class RenderTex : MonoBehaviour
{
    private static bool Stated;
    
    private static GameObject CurrRole;      // 当前角色
    private static GameObject NeedInstantiate;    // 需要实例化的角色
    private static Action<int> End;
    private static FigureConfig m_FigureConfig;

    public static int NewRoleNextLevel { get; private set; }

    /// <summary>
    /// Counts levels from the current one to the next role's level inclusive: next 10 and current 6
    /// give 5.
    /// </summary>
    public static int NewRoleTotleDis => NewRoleNextLevel - CurrLevel + 1;

    [SerializeField]
    private Camera targetCamera;

    [SerializeField]
    private Transform RoleParent;

    [SerializeField]
    private RenderTexture renderTexture;

    private RenderTexture m_RenderTexture
    {
        get
        {
            // Created on first access when none is assigned and made the camera's target, so the
            // camera renders into it from then on.
            if (renderTexture == null)
            {
                if (targetCamera == null)
                {
                    targetCamera = GetComponent<Camera>();
                }
                
                renderTexture = new RenderTexture(RawImageSize.x, RawImageSize.y, 1);
                targetCamera.targetTexture = renderTexture;
            }
            return renderTexture;
        }
    }

    [SerializeField]
    private Vector2Int RawImageSize = new Vector2Int(750, 1334);

    private static int CurrId = -1;
    public static int CurrLevel { get; private set; } = -1;
    
    public static Vector3 CurrImageSize = Vector3.one;

    private static bool IsShowNew;

    private void FixedUpdate()
    {
        if (IsShowNew)
        {
            IsShowNew = false;

            // The swap waits for ShowNewRole, so ChangeRole alone never changes what is on screen.
            if (NeedInstantiate != null)
            {
                var role = Instantiate(NeedInstantiate);
                role.transform.SetParent(RoleParent);
                role.transform.localScale = Vector3.one;
                role.transform.localPosition = Vector3.zero;
                role.SetActive(true);
                
                var camerasize = role.GetComponent<Data_CameraSize>();
                if (camerasize != null)
                {
                    targetCamera.orthographicSize = camerasize.CemareSize;
                    CurrImageSize = camerasize.RawImageSize;
                }

                NeedInstantiate = null;
                
                if(CurrRole != null)
                    Destroy(CurrRole);

                CurrRole = role;

                // The callback runs once with the chosen config's RewardNum and is then cleared.
                if (End!=null)
                {
                    End(m_FigureConfig.RewardNum);
                    End = null;
                }
                
                
            }
            
        }

        if (Stated)
        {
            if (RenderListeners != null)
            {
                RenderListeners.Invoke(this.m_RenderTexture);
            }
        }
    }

    public static bool ChangeRole(int level,Action<int> action = null)
    {
        if (CurrLevel != level)
        {
            FigureConfig needAdd = null;
            // Takes the first config below level whose next config is not below it and which is
            // not already shown; with levels 1, 5, 10, level 7 picks 5 with next 10, and level 5
            // picks 1 with next 5, since the comparison is strict.
            for (var i = 0; i < ConfigInfo.FigureConfigs.Count; i++)
            {
                if (ConfigInfo.FigureConfigs[i].Level < level)
                {
                    if (i < ConfigInfo.FigureConfigs.Count - 1)
                    {
                        if (ConfigInfo.FigureConfigs[i + 1].Level < level || ConfigInfo.FigureConfigs[i].Id == CurrId)
                        {
                            continue;
                        }

                        NewRoleNextLevel = ConfigInfo.FigureConfigs[i + 1].Level;
                        needAdd = ConfigInfo.FigureConfigs[i];
                        break;
                    }

                    // The last config is skipped too when it is already the shown role.
                    if (ConfigInfo.FigureConfigs[i].Id == CurrId)
                    {
                        continue;
                    }

                    // For the last config the next role level is its own level.
                    needAdd = ConfigInfo.FigureConfigs[i];
                    NewRoleNextLevel = needAdd.Level;
                }
            }
            
            if (needAdd != null)
            {
                m_FigureConfig = needAdd;
                CurrId = needAdd.Id;
                CurrLevel = level;
                // Role prefabs are looked up by Id - 1.
                NeedInstantiate = Configuration.Instance.GetARole(needAdd.Id - 1);
                End = action;
                return true;
            }
        }

        return false;
    }

    public static void ShowNewRole()
    {
        IsShowNew = true;
    }

    private static event Action<Texture> RenderListeners;
	
    public static void AddListener(Action<Texture> action)
    {
        RenderListeners += action;
    }

    public static void RemoveListener(Action<Texture> action)
    {
        RenderListeners -= action;
    }

    public static void SetRender(bool active)
    {
        Stated = active;
    }
}
