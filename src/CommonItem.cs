/*
 * Shows one item from a ResData entry. InitEvent records the zoom area's starting scale and loads
 * the icon, highlight and drag sprites from StreamingAssets through ResourcesManager.LoadIcon. It
 * then attaches a UIDragController that carries the drag sprite, type and id. Pointer enter and
 * exit zoom the item by 5% and toggle the highlight. Items at groove index 3 or higher start under
 * the grey cover with dragging turned off.
 */
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
/// <summary>
/// 物体预设
/// </summary>
public class CommonItem : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    //小图标
    public Image ShowIcon;
    public Image Select;
    //放大区域
    public RectTransform scale;
    //灰色罩子
    public Image Lib;
    public int grooveIndex;
    public ResData _resData;
    //拖拽图片
    public Sprite DragImage;
    //图片拼接地址
    private string _comPath;
    private static string dragIconPath = "_s.png";
    private static string showIconPath = "_l.png";
    private static string selectIconPath = "_ls.png";
    private Vector3 _initScale;
    private UIDragController drag;

    public void InitEvent(ResData resData, int index = 0, bool isInit = true)
    {
        // This is captured before the early return so hover scaling works even when no resources
        // are loaded. Hover events that arrive before InitEvent would scale the item to zero.
        _initScale = scale.localScale;
        if (!isInit)
        {
            return;
        }
        _resData = resData;
        grooveIndex = index;
        ResType();
        if(grooveIndex>=3)
        {
            IsLibEvent(true);
        }
    }

    private void ResType()
    {
        // Casting Restype to the enum makes the folder the enum member's name, for example
        // Mask/<showName>.
        string file = (ResourcesType)_resData.Restype + "/" + _resData.showName;
        string Img = "";
        string SelectImg = "";
        // Mask items have three files: "_l.png" for the icon, "_ls.png" for the highlight and "_s.png"
        // for the drag image. Other types use ".png" for the icon and "_s.png" for the highlight.
        if (_resData.Restype == (int)ResourcesType.Mask)
        {
            Img = file + showIconPath;
            SelectImg = file + selectIconPath;
            string dragPath = file + dragIconPath;
            _comPath = Path.Combine(Application.streamingAssetsPath, dragPath);
            DragImage = ResourcesManager.instance.LoadIcon(_comPath);
        }
        else
        {
            Img = file + ".png";
            SelectImg = file + dragIconPath;
        }
        _comPath = Path.Combine(Application.streamingAssetsPath, Img);
        ShowIcon.sprite = ResourcesManager.instance.LoadIcon(_comPath);
        ShowIcon.SetNativeSize();

        _comPath = Path.Combine(Application.streamingAssetsPath, SelectImg);
        Select.sprite = ResourcesManager.instance.LoadIcon(_comPath);
        Select.SetNativeSize();
        // Other items drag the same sprite they show.
        if (_resData.Restype != (int)ResourcesType.Mask)
        {
            DragImage = ShowIcon.sprite;
        }
        // Each call adds another UIDragController, and drag keeps only the latest one.
        drag = this.gameObject.AddComponent<UIDragController>();
        drag.InitSetData(DragImage, (ResourcesType)_resData.Restype,_resData.ResId);
    }
    public void OnPointerEnter(PointerEventData eventData)
    {
        scale.localScale = _initScale * 1.05f;
        Select.gameObject.SetActive(true);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        scale.localScale = _initScale;
        Select.gameObject.SetActive(false);
    }

    public void IsLibEvent(bool state)
    {
        Lib.gameObject.SetActive(state);
        // This uses the controller created in ResType, so it needs an earlier InitEvent with
        // isInit true. The cover and dragging are always in opposite states.
        drag.IsDrag = !state;
    }
}
