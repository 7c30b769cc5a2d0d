/*
 * Initializes ResMgr in Awake so it is ready when Start opens StartView.
 */
using UnityEngine;
using QFramework;
using QFramework.Example;
public class Main : MonoBehaviour
{
    private void Awake()
    {
        ResMgr.Init();
    }
    // Use this for initialization
    void Start()
    {
        UIKit.OpenPanel<StartView>();
    }
}
