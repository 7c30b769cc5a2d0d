/*
 * Loads the item table from Config.xml in StreamingAssets, splits it into fats, treaters and the
 * toilet, and builds each level's random order. LoadData must run before CustomsPass. CustomsPass
 * resets OrderIdList and the working lists matList and fatList, then draws materials, fats, one
 * treater and possibly the toilet. CheckOrder compares a submitted id list with that order.
 * LoadIcon and LoadGif turn files on disk into sprites and texture frames.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Xml.Linq;
using System.Linq;
using System.IO;
using QFramework.Example;
using WellaTec.Tool;
using MG.GIF;
/// <summary>
/// 所有配置文件管理，资源加载
/// </summary>
public class ResourcesManager : SingletonMonoBehaviour<ResourcesManager>
{
    //CommonItem
    public List<ResData> ResDataList = new List<ResData>();
    //材料数据
    public List<ResData> MaterialList = new List<ResData>();
    //脂肪数据
    private List<ResData> FatList = new List<ResData>();
    //器具
    private List<ResData> TreaterList = new List<ResData>();
    //过关下标
    public int PassIndex = 1;
    //配置文件路径
    private string configPath;
    //厕所数据
    private ResData Toilet;

    /// <summary>
    /// 材料种类
    /// </summary>
    private int matNum;
    /// <summary>
    /// 脂肪种类
    /// </summary>
    private int fatNum;
    /// <summary>
    /// These count the materials and fats drawn in the current CustomsPass and are compared with
    /// matNum and fatNum.
    /// </summary>
    private int _matIndex;
    private int _fatIndex;
    //材料随机列表
    private List<ResData> matList = new List<ResData>();
    //脂肪随机列表
    private List<ResData> fatList = new List<ResData>();
    //订单列表
    public List<int> OrderIdList = new List<int>();
    //动画图片
    private List<Texture2D> mFrames = new List<Texture2D>();
    //下一步
    public bool FirstStep { get; set; }
    public void LoadData(System.Action<List<ResData>> callbck)
    {

        configPath = Path.Combine(Application.streamingAssetsPath, "Config.xml");
        XmlUtils.Load(configPath, ref ResDataList);
        // If loading leaves the list null, an empty list replaces it, and the fat, treater and
        // toilet data keep what they held before.
        if (ResDataList == null)
        {
            this.ResDataList = new List<ResData>();
        }
        else
        {
            FatList = ResDataList.Where(Q => Q.Restype == (int)ResourcesType.Fat).ToList();
            TreaterList = ResDataList.Where(Q => Q.Restype == (int)ResourcesType.Treater).ToList();
            Toilet = ResDataList.Find(Q => Q.Restype == (int)ResourcesType.Toilet);
        }
        if (callbck != null)
        {
            callbck.Invoke(ResDataList);
        }
    }
    /// <summary>
    /// 通关
    /// </summary>
    public void CustomsPass(int index, System.Action<List<int>> finish)
    {
        // Levels 8 and up return at once without calling finish.
        if (index >= 8)
        {
            return;
        }
        //清空上一次随机列表
        OrderIdList.Clear();
        matList.Clear();
        fatList.Clear();
        _matIndex = 0;
        _fatIndex = 0;
        PassIndex = index;
        // A level offers its first index + 2 materials, so MaterialList needs at least that many
        // entries.
        for (int i = 0; i < PassIndex + 2; i++)
        {
            //材料列表
            matList.Add(MaterialList[i]);
        }
        fatList.AddRange(FatList);

        //是否添加厕所
        bool hasToilet = RandomToilet();
        // Materials plus fats number index + 1, or index when the toilet takes a slot. Adding the
        // one treater, the order holds index + 2 ids as long as enough fats exist.
        int matFatNum = hasToilet ? this.PassIndex : this.PassIndex + 1;
        // Integer Random.Range excludes its maximum, so matNum lies between 1 and matList.Count -
        // 2. At level 1 with three materials, matNum and fatNum are both 1.
        matNum = Random.Range(1, matList.Count - 1);
        fatNum = matFatNum - matNum;
        // For example, level 5 without the toilet gives matFatNum 6. A matNum of 1 would leave 5
        // fats, so fats become 3 and materials become 3.
        if (fatNum >= 4)
        {
            //脂肪种类最多为3
            fatNum = 3;
            matNum = matFatNum - fatNum;
        }
        RandomMaterial();
        RandomFat();
        RandomTreater();
        if (hasToilet)
        {
            // Toilet is set by LoadData, so a config without a toilet entry makes this throw when
            // hasToilet is true.
            OrderIdList.Add(Toilet.ResId);
        }
        if (finish != null)
        {
            finish(OrderIdList);
        }
    }
    /// <summary>
    /// 随机材料
    /// </summary>
    private void RandomMaterial()
    {
        // Draws without replacement by removing each pick from matList and recursing until matNum
        // ids are added.
        if (_matIndex < matNum)
        {
            int index = Random.Range(0, matList.Count);
            ResData m_data = matList[index];
            OrderIdList.Add(m_data.ResId);
            matList.Remove(m_data);
            _matIndex++;
            RandomMaterial();
        }

    }

    /// <summary>
    /// 添加脂肪
    /// </summary>
    private void RandomFat()
    {
        // Drawing stops early when fatList runs out, which shortens the order.
        if (_fatIndex < fatNum && fatList.Count > 0)
        {
            int index = Random.Range(0, fatList.Count);
            ResData m_data = fatList[index];
            OrderIdList.Add(m_data.ResId);
            fatList.Remove(m_data);
            ++_fatIndex;
            RandomFat();
        }
    }

    private void RandomTreater()
    {
        // An empty TreaterList makes Range return 0, and the index then throws.
        int index = Random.Range(0, TreaterList.Count);
        OrderIdList.Add(TreaterList[index].ResId);
    }
    /// <summary>
    /// 添加厕所
    /// </summary>
    /// <returns></returns>
    private bool RandomToilet()
    {
        // Level 1 never has a toilet, and later levels get one half the time.
        if (PassIndex == 1)
            return false;
        int state = Random.Range(0, 2);
        return state == 0;
    }
    /// <summary>
    /// 比较主工位和随机列表是否相同
    /// </summary>
    /// <param name="list"></param>
    /// <returns></returns>
    public bool CheckOrder(List<int> list)
    {
        if (list.Count != OrderIdList.Count)
            return false;
        else
        {
            for (int i = 0; i < list.Count; i++)
            {
                // Order is ignored, and each id only has to appear somewhere in OrderIdList, so
                // [4, 4] matches [4, 7].
                if (OrderIdList.FindIndex(Q => Q == list[i]) < 0)
                    return false;
            }
        }
        return true;
    }

    /// <summary>
    /// 读取小图
    /// </summary>
    /// <param name="path"></param>
    /// <returns></returns>
    public Sprite LoadIcon(string path)
    {
        Sprite m_sprite = null;
        // A missing file still returns a sprite, with a zero-size rect, and logs an error, so
        // callers never get null.
        if (File.Exists(path))
        {
            //创建一个新的贴图
            Texture2D texture = new Texture2D(0, 0);
            //读取
            byte[] bytes = file2stream(path);
            texture.LoadImage(bytes);
            //将贴图赋予一个图片
            m_sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
        }
        else
        {
            //在文件路径没有图片
            //创建一个空图片
            m_sprite = Sprite.Create(new Texture2D(100, 100), new Rect(0, 0, 0, 0), Vector2.zero);
            Debug.LogError("读取路径不存在" + path);
        }
        return m_sprite;
    }
    byte[] file2stream(string fileName)
    {
        //创建文件读取流  FileShare.Read文件共享读取权限
        FileStream fileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read);
        byte[] bytes = new byte[fileStream.Length];
        fileStream.Read(bytes, 0, bytes.Length);
        //释放文件读取流
        fileStream.Close();
        return bytes;
    }
    /// <summary>
    /// 图片转序列贴图
    /// </summary>
    /// <param name="path"></param>
    /// <param name="callback"></param>
    public void LoadGif(string path, System.Action<List<Texture2D>> callback = null)
    {
        // mFrames is reused: the callback gets this same list, which the next LoadGif call clears.
        mFrames.Clear();
        using (var decoder = new MG.GIF.Decoder(File.ReadAllBytes(path)))
        {
            Image img = decoder.NextImage();
            while (img != null)
            {
                // Each frame becomes its own texture, in decoder order, until NextImage returns
                // null.
                mFrames.Add(img.CreateTexture());
                img = decoder.NextImage();
            }
            if (callback != null)
            {
                callback(mFrames);
            }
        }
    }
}
