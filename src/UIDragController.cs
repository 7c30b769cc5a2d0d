/*
 * Lets a UI item be dragged as a floating copy on its nearest parent Canvas and reports the drop
 * to the GameView panel. InitSetData supplies the sprite, type and id, and Start caches the
 * RectTransform, canvas and panel. OnBeginDrag builds the copy and, for anything but a Box, hands
 * it to GameView.DragObjs. OnDrag keeps the copy under the pointer. OnEndDrag reads the tag of the
 * object under the pointer, calls GameView to match, removes the copy and clears DragObjs.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using QFramework;
using QFramework.Example;

public class UIDragController : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    private RectTransform item;
    private Image showIcon;
    private Canvas canvas;
    private bool isDragging;
    private GameObject m_DraggingObj;
    /// <summary>
    /// This is turned off through IsDrag while the item is covered, and OnBeginDrag then refuses to
    /// start.
    /// </summary>
    private bool _isDrag = true;
    private Vector3 MousePos;
    private RectTransform iconRect;
    public bool IsDrag
    {
        set { _isDrag = value; }
    }
    private string objectTag;
    private Vector3 _initRectPos;
    public Sprite m_Sprite;
    [HideInInspector]
    public ResourcesType Type;
    [HideInInspector]
    public int ResId;
    private GameView m_view;

    void Start()
    {
        item = GetComponent<RectTransform>();
        // The item's world position at Start, which a Box drop that misses every tag sets on the
        // copy.
        _initRectPos = item.position;
        canvas = FindInParents<Canvas>(gameObject);
        m_view = UIKit.GetPanel<GameView>();
    }

    public void InitSetData(Sprite sprite,ResourcesType type,int id)
    {
        m_Sprite = sprite;
        Type = type;
        ResId = id;
    }
    public void OnBeginDrag(PointerEventData eventData)
    {
        if (canvas == null)
            return;
        if (!_isDrag)
            return;
        isDragging = true;
        if (m_DraggingObj != null)
            Destroy(m_DraggingObj);
        m_DraggingObj = null;
        // The copy takes this object's name and, as the last sibling, is drawn above everything
        // else on the canvas.
        m_DraggingObj = new GameObject(name);
        m_DraggingObj.transform.SetParent(canvas.transform, false);
        m_DraggingObj.transform.SetAsLastSibling();
        Image m_Image = m_DraggingObj.AddComponent<Image>();
        // The copy ignores raycasts so that, at drop time, pointerCurrentRaycast finds the object
        // beneath it rather than the copy itself.
        m_Image.raycastTarget = false;
        if (m_Sprite != null)
        {
            m_Image.sprite = m_Sprite;
            m_Image.SetNativeSize();
        }
        else
        {
            // Without a drag sprite, the copy borrows the first Image on this object or a child,
            // along with its size, and hides that Image, so the icon appears to leave its slot.
            m_Image.sprite = item.GetComponentInChildren<Image>().sprite;
            m_DraggingObj.GetComponent<RectTransform>().sizeDelta = item.GetComponent<RectTransform>().sizeDelta;
            showIcon = item.GetComponentInChildren<Image>();
            showIcon.enabled = false;
        }
        iconRect = m_DraggingObj.GetComponent<RectTransform>();
        iconRect.localEulerAngles = Vector3.zero;
        if(Type==ResourcesType.Treater)
        {
            // Treaters are drawn tilted 235 degrees while dragged.
            iconRect.localEulerAngles = new Vector3(0, 0, 235);
        }

        if(Type!=ResourcesType.Box)
        {
            //材料拖起
            m_view.DragObjs = m_DraggingObj;
        }

        SetDraggedPosition(eventData);
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (null != m_DraggingObj)
        {
            SetDraggedPosition(eventData);
        }
    }
    private void SetDraggedPosition(PointerEventData data)
    {
        // The screen point is projected onto the item's rect plane; if that fails, the copy stays
        // where it was.
        if (RectTransformUtility.ScreenPointToWorldPointInRectangle(item, data.position, data.pressEventCamera, out MousePos))
        {
            iconRect.position = MousePos;
        }
    }
    public void OnEndDrag(PointerEventData eventData)
    {
        HandleDrop(eventData);
        // DragObjs is cleared even when the drag never started.
        m_view.DragObjs = null;
    }
    private void HandleDrop(PointerEventData eventData)
    {
        // The drop target is identified by its tag: "target", "finish" or "push". A drop on nothing
        // (null tag) hits no target, so the drag ends there too.
        objectTag = eventData.pointerCurrentRaycast.gameObject != null ? eventData.pointerCurrentRaycast.gameObject.tag : null;
        // isDragging is false when OnBeginDrag returned early, so such a drop does nothing here.
        if (isDragging)
        {
            //target目标物检测
            if (objectTag == "target"&& Type!=ResourcesType.Box)
            {
                //处理工位逻辑
                m_view.TotalMaterial(ResId,m_Sprite,Type==ResourcesType.Treater?false:true);
                // TotalMaterial above gets false as its last argument only for treaters, and a
                // treater dropped on the target also triggers CheckFinishState.
                if (Type == ResourcesType.Treater)
                {
                    m_view.CheckFinishState(true);
                }
                isDragging = false;
                if (m_DraggingObj != null)
                    Destroy(m_DraggingObj);
            }
            else
            {
                isDragging = false;
                if (m_DraggingObj != null)
                    Destroy(m_DraggingObj);
            }
            //材料拖拽盒子
            if (Type == ResourcesType.Box)
            {
                // For a Box, "finish" reports through CheckStep whether a drag sprite existed, and
                // "push" resets the mask. Both leave a borrowed icon hidden.
                if (objectTag == "finish" || objectTag == "push")
                {
                    if (objectTag == "finish")
                    {
                        m_view.CheckStep(m_Sprite != null);
                    }
                    else if (showIcon != null && m_Sprite== null)
                    {
                        showIcon.enabled = false;
                    }
                    if (objectTag == "push")
                    {
                        m_view.ResetMask();
                    }
                    isDragging = false;
                    if (m_DraggingObj != null)
                        Destroy(m_DraggingObj);
                }
                else
                {
                    // Any other Box drop shows the original icon again. The copy was already
                    // queued for destruction above.
                    iconRect.position = _initRectPos;
                    iconRect.GetComponent<Image>().raycastTarget = true;
                    if (showIcon != null)
                    {
                        showIcon.enabled = true;
                    }

                }
            }
            else
            {
                isDragging = false;
                if (m_DraggingObj != null)
                    Destroy(m_DraggingObj);
            }
        }
    }

    /// <summary>
    /// Search up the hierarchy to find some component.
    /// </summary>
    static public T FindInParents<T>(GameObject go) where T : Component
    {
        // The search starts at go itself, then checks each ancestor, and returns the first match
        // or null.
        if (go == null) return null;
        var comp = go.GetComponent<T>();

        if (comp == null)
        {
            Transform t = go.transform.parent;
            while (t != null && comp == null)
            {
                comp = t.gameObject.GetComponent<T>();
                t = t.parent;
            }
        }
        return comp;
    }
}
