using UnityEngine;

/*
	< typeparam name="T">
	泛指 普通C# 类
	当前类 为单例 模式的C#基类，
	所有继承类， 在创建单例对象时， 会返回唯一一个 “单例对象”
*/
public class MySingleton<T> where T : new()
{

    /// <summary>
    /// 泛指的一个C#类， 单例对象
    /// </summary>
    private static T instance;

    /// <summary>
    /// The constructor is protected, so instances are meant to come only through Instance.
    /// </summary>
    protected MySingleton() { } //保护的无参构造函数

    /// <summary>
    /// 单例对象 唯一性 标识
    /// </summary>
    public static bool Exists
    {
        get { return instance != null; }
    }

    /// <summary>
    /// 多线程 锁
    /// </summary>
    private static readonly object _lock = new object();

    /// <summary>
    /// 单例模式的唯一出口 
    /// </summary>
    public static T Instance
    {
        //for lazy loading.
        get
        {
            // Double-checked locking: the second null check inside the lock stops two threads that
            // both passed the first check from each creating an instance.
            if (instance == null)
            {
                lock (_lock) //避免了出现 多个 “单例类对象”
                {
                    if (instance == null)
                    {
                        instance = new T();
                    }
                }
            }
            return instance;
        }
    }

}
