// Stand-in for QFramework's UIKit and ResKit: panels built from Assets/Prefabs/<Name>.xml under a UIRoot.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace QFramework
{
    public interface IUIData { }

    public class UIPanelData : IUIData { }

    public abstract class UIPanel : MonoBehaviour
    {
        protected IUIData mUIData;

        protected abstract void OnInit(IUIData uiData = null);
        protected abstract void OnOpen(IUIData uiData = null);
        protected abstract void OnShow();
        protected abstract void OnHide();
        protected abstract void OnClose();
        protected abstract void ClearUIComponents();

        /// <summary>
        /// No panel data is passed: OnInit and OnOpen always get null here, where QFramework's
        /// OpenPanel can hand them an IUIData.
        /// </summary>
        internal void Open()
        {
            OnInit();
            OnOpen();
            OnShow();
        }

        public void CloseSelf()
        {
            OnClose();
            ClearUIComponents();
            UIKit.panels.Remove(GetType());
            Destroy(gameObject);
        }
    }

    public static class UIKit
    {
        internal static readonly Dictionary<Type, UIPanel> panels = new Dictionary<Type, UIPanel>();
        static GameObject root;

        public static T OpenPanel<T>() where T : UIPanel
        {
            var panel = GetPanel<T>();
            if (panel)
                return panel;
            if (!root)
            {
                root = new GameObject("UIRoot");
                root.AddComponent<Canvas>();
            }
            panel = ResMgr.LoadPrefab(typeof(T).Name, root.transform).GetComponent<T>();
            panels[typeof(T)] = panel;
            panel.Open();
            return panel;
        }

        public static T GetPanel<T>() where T : UIPanel => panels.TryGetValue(typeof(T), out var panel) && panel ? (T)panel : null;
    }

    public static class ResMgr
    {
        static bool ready;

        /// <summary>
        /// Init only sets a flag here; LoadPrefab throws until it has run.
        /// </summary>
        public static void Init() => ready = true;

        internal static GameObject LoadPrefab(string name, Transform parent)
        {
            if (!ready)
                throw new InvalidOperationException("ResMgr.Init() must run before a panel is opened: " + name);
            return Prefab.Load(name, parent);
        }
    }

    public static class ComponentExtensions
    {
        public static T GetOrAddComponent<T>(this Component component) where T : Component
        {
            var found = component.GetComponent<T>();
            return found ? found : component.gameObject.AddComponent<T>();
        }
    }
}
