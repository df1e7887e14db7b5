using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace VesselRefresh {
public partial class VesselRefresh : MonoBehaviour {
    /// <summary>
    /// Lookup name that a finder uses as the dictionary key for this object, and the member name
    /// that SetRefres fills.
    /// </summary>
    [SerializeField]
    private string key = "";
    public string Key { get { return key; } }

    /// <summary>
    /// Scans the given hierarchy at once, so the returned finder's Pairs is ready to use.
    /// </summary>
    public static VesselRefreshFinder Finder (Transform trans, string name = "") { 
        return new VesselRefreshFinder(trans, name); 
    }

}
    /// <summary>
    /// Maps keys to the GameObjects that carry a VesselRefresh under one root, and injects them
    /// into fields or properties of another object.
    /// </summary>
    public sealed class VesselRefreshFinder {
        private Dictionary<string, GameObject> pairs;
        /// <summary>
        /// The root of the latest ReBuild, so FindVessel can scan past a VesselNode on the root
        /// itself.
        /// </summary>
        private Transform CurrNode;

        public string Name { get; private set; }
        public bool Builed { get; private set; }

        /// <summary>
        /// Created on first access, so lookups on an unbuilt finder see an empty map, not null.
        /// </summary>
        public Dictionary<string, GameObject> Pairs {
            get { if (pairs == null) { pairs = new Dictionary<string, GameObject>(); } return pairs; }
        }

        /// <summary>
        /// Leaves Builed false and Pairs empty until ReBuild is called.
        /// </summary>
        public VesselRefreshFinder(string name = "default") {
            Name = name;
        }

        public VesselRefreshFinder(Transform tra, string name = "") {
            Name = name;
            ReBuild(tra);
        }

        public T GetComponent<T>(string key) where T : Component {
            if (Pairs.ContainsKey(key)) {
                // The key exists but may lack a T; this still returns the null result after
                // logging.
                T component = Pairs[key].GetComponent<T>();
                if(component == null)
                    Debug.LogError(Name + " 中不存在 " + typeof(T));
                return component;
            } else {
                Debug.LogError(Name + " 中不存在 key:" + key);
                return null;
            }
        }

        public GameObject GetGameObject(string key) {
            if(Pairs.ContainsKey(key)) {
                return Pairs[key];
            }
            Debug.LogError(Name + " 中不存在 key:" + key);
            return null;
        }

        /// <summary>
        /// Adds to any existing entries, so a key already present makes Dictionary.Add throw,
        /// whether from a repeat ReBuild or two VesselRefresh objects sharing a key.
        /// </summary>
        public void ReBuild(Transform tra) {
            CurrNode = tra;
            List<VesselRefresh> list = FindVessel(tra);
            for(int i = 0; i < list.Count; i++) {
                Pairs.Add(list[i].Key, list[i].gameObject);
            }
            Builed = true;
        }

        /// <summary>
        /// Depth-first, parent before children. Example: Root(key A) &gt; Panel(inactive, key B)
        /// &gt; Sub(VesselNode) &gt; X(key C) yields A and B; X is skipped.
        /// </summary>
        private List<VesselRefresh> FindVessel(Transform tra) {
            List<VesselRefresh> vesList = new List<VesselRefresh>();
            // Any object with a VesselNode other than the scan root ends the descent, and its own
            // VesselRefresh components are not collected.
            if(tra.GetComponent<VesselNode>() != null && tra != CurrNode) {
                return vesList;
            }
            // Inactive objects are switched on only while scanned and switched back afterwards, so
            // activeSelf ends as it started.
            bool isActive = tra.gameObject.activeSelf;
            if(!isActive)
                tra.gameObject.SetActive(true);
            VesselRefresh[] components = tra.GetComponents<VesselRefresh>();
            if (components != null && components.Length != 0) {
                for (int i = 0; i < components.Length; i++) {
                    vesList.Add(components[i]);
                }
            }

            if(tra != null && tra.childCount > 0) {
                for(int i = 0; i < tra.childCount; i++) {
                    GameObject go = tra.GetChild(i).gameObject;
                    bool goactive = go.activeSelf;
                    if(!goactive)
                        go.SetActive(!goactive);
                    // The child is already active here, so the recursive call does not toggle it a
                    // second time.
                    vesList.AddRange(FindVessel(go.transform));
                    if(!goactive)
                        go.gameObject.SetActive(goactive);
                }
            }
            if(!isActive)
                tra.gameObject.SetActive(false);
            return vesList;
        }

        /// <summary>
        /// 两种情况：
        /// 1、字段（属性默认为字段自动生成的） Pair.Key = 名称 Value = 组件
        /// 2、属性 Value = Get set
        /// </summary>
        public void SetRefres(object obj) {
            // For each key, a field is tried before a property, and a failure to find either only
            // logs an error.
            System.Type type = obj.GetType();
            foreach (KeyValuePair<string, GameObject> item in Pairs) {
                bool result = SetField(obj, type, item);
                if (!result) result = SetProperty(obj, type, item);
                if (!result) Debug.LogError(string.Format("{0} 不包含 {1} ： {2} 字段，请检查。", obj, item.Value, item.Key));
            }
        }

        private bool SetField(object obj, System.Type type, KeyValuePair<string, GameObject> item) {
            // Non-public instance members are searched first, then public ones.
            FieldInfo info = type.GetField(item.Key, BindingFlags.Instance | BindingFlags.NonPublic);
            if (info == null) info = type.GetField(item.Key, BindingFlags.Instance | BindingFlags.Public);
            if(info != null) {
                System.Type t = info.FieldType;
                if (t == typeof(GameObject)) {
                    info.SetValue(obj, item.Value);
                } else {
                    // A missing component still assigns null and counts as success.
                    Component com = item.Value.GetComponent(t);
                    info.SetValue(obj, com);
                }
                return true;
            }
            return false;
        }

        private bool SetProperty(object obj, System.Type type, KeyValuePair<string, GameObject> item) {
            // Same lookup order and assignment rules as SetField, applied to properties.
            PropertyInfo info = type.GetProperty(item.Key, BindingFlags.Instance | BindingFlags.NonPublic);
            if (info == null) info = type.GetProperty(item.Key, BindingFlags.Instance | BindingFlags.Public);
            if(info != null) {
                System.Type t = info.PropertyType;
                if (t == typeof(GameObject)) {
                    info.SetValue(obj, item.Value);
                } else {
                    Component com = item.Value.GetComponent(t);
                    info.SetValue(obj, com);
                }
                return true;
            }
            return false;
        }
    }

public partial class VesselRefresh {
    /// <summary>
    /// Unity calls Reset when the component is added or reset in the editor, so the key defaults to
    /// the GameObject's name.
    /// </summary>
    private void Reset() {
        key = name;
    }
}
}
