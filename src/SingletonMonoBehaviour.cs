/*
 * Gives each subclass one lazily created component, reachable through instance and stored in a
 * static field for that T.
 */
using UnityEngine;

/// <summary>
/// 所有继承 本类的C# 脚本，  是 单例模式的实现！！！
/// </summary>
/// <typeparam name="T"></typeparam>
public class SingletonMonoBehaviour<T> : MonoBehaviour where T : SingletonMonoBehaviour<T>
{
    protected static T _classInstance;
    
    /// <summary>
    /// 单例模式 实现的 访问 继承本类的 对象接口
    /// </summary>
    public static T instance
    {
        get
        {
            // If a GameObject named after T's full name exists, it gets a new T; otherwise one is
            // created and kept across scene loads. AddComponent runs Awake, which sets this same
            // field.
            if (_classInstance == null)
            {
                string t_name = typeof(T).FullName;
                GameObject t_go = GameObject.Find(t_name);
                if (!t_go)
                {
                    t_go = new GameObject(t_name);
                    GameObject.DontDestroyOnLoad(t_go);
                }
                _classInstance = t_go.AddComponent<T>();
                _classInstance.enabled = true;
            }
            return _classInstance;
        }
    }

    protected virtual void Awake()
    {
        _classInstance = GetComponent<T>();
    }

}
