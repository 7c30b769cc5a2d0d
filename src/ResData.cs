using UnityEngine;

/// <summary>
/// Plain record filled from Config.xml. Restype holds a ResourcesType value as an int.
/// </summary>
public class ResData
{
    //资源ID
    public int ResId;
    //资源类型
    public int Restype;
    //显示名称
    public string showName;
    //颜色数值
    public string color;
}
