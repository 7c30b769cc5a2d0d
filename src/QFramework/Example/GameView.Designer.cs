using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DG.Tweening;
using QFramework;
using UnityEngine;
using UnityEngine.UI;
// Generate Id:d9a16e6f-6e3a-4318-a80b-f55fc638d137
namespace QFramework.Example
{
	public partial class GameView
	{
		public const string Name = "GameView";
		
		[SerializeField]
		public RectTransform GrooveGroup;
		[SerializeField]
		public RectTransform Group;
		[SerializeField]
		public RectTransform facialCleanser;
		[SerializeField]
		public RectTransform laji;
		[SerializeField]
		public RectTransform wan;
		[SerializeField]
		public UnityEngine.UI.Image wan_color;
		[SerializeField]
		public RectTransform qipao;
		[SerializeField]
		public UnityEngine.UI.Image showIcon;
		[SerializeField]
		public RectTransform order_s;
		[SerializeField]
		public RectTransform order_l;
		[SerializeField]
		public RectTransform CommonItem;
		[SerializeField]
		public RectTransform OrderItem;
		[SerializeField]
		public UnityEngine.UI.Button FinishButton;
		[SerializeField]
		public RectTransform FacialMask;
		[SerializeField]
		public UnityEngine.UI.Image FacialMaskIcon;
		[SerializeField]
		public UnityEngine.UI.Image Gif;
		[SerializeField]
		public UnityEngine.UI.ScrollRect wanScrollView;
		[SerializeField]
		public UnityEngine.UI.Image sImage;
		[SerializeField]
		public GameObject LevelupPanel;
		[SerializeField]
		public RectTransform Levelup;
		[SerializeField]
		public UnityEngine.UI.Button ExitButton;
		[SerializeField]
		public UnityEngine.UI.Button ContinueButton;
		[SerializeField]
		public RectTransform Restart;
		[SerializeField]
		public UnityEngine.UI.Button Exit_Button;
		[SerializeField]
		public UnityEngine.UI.Button RestartButton;
		[SerializeField]
		public RectTransform Win;
		[SerializeField]
		public UnityEngine.Video.VideoPlayer MP;
		[SerializeField]
		public UnityEngine.UI.Button SoundButton;
		[SerializeField]
		public UnityEngine.UI.Button Btn_Exit;
		
		private GameViewData mPrivateData = null;

		protected override void OnInit(IUIData uiData = null)
		{
			mData = uiData as GameViewData ?? new GameViewData();
			_audioSource = transform.GetOrAddComponent<AudioSource>();
			_audioSource.clip = MouseClip;
			_audioSource.loop = false;
			_audioSource.playOnAwake = false;
			ordersPos = order_s.anchoredPosition;
			orderlPos = order_l.anchoredPosition;
			_mpLength = (float)MP.clip.length;
			ResourcesManager.instance.LoadData(list =>
			{
				ResourcesManager.instance.FirstStep = true;
				CreateResType(list);
			});
			laji.GetComponent<CommonItem>().InitEvent(null ,0 ,false);
			facialCleanser.GetComponent<CommonItem>().InitEvent(null ,0 ,false);
			FacialMask.localScale = Vector3.zero;
			_initWanPos = wan.anchoredPosition;
			FinishButton.onClick.AddListener(() =>
			{
				wan.gameObject.SetActive(false);
				FacialMask.gameObject.SetActive(true);
				FacialMaskIcon.enabled = true;
				if (ResourcesManager.instance.CheckOrder(materialIdList))
				{
					FacialMaskIcon.sprite = CurMaskSprite;
				}
				else
				{
					FacialMaskIcon.sprite = BadMask;
				}
				DOTween.To(() => Vector3.zero, (x) => FacialMask.localScale = x, Vector3.one, 0.5f);
				CheckFinishState(false);
			});
			ExitButton.onClick.AddListener(() =>
			{
				Application.Quit();
			});
			Exit_Button.onClick.AddListener(() =>
			{
				Application.Quit();
			});
			Btn_Exit.onClick.AddListener(() =>
			{
				Application.Quit();
			});
			ContinueButton.onClick.AddListener(() =>
			{
				if (CurrentPassNum < 8)
				{
					CurrentPassNum++;
					CustomsPassEvent();
					for (int i = 0; i < CurrentPassNum+2; i++)
					{
						_maskItems[i].IsLibEvent(false);
					}
				}
			});
			RestartButton.onClick.AddListener(() =>
			{
				CurrentPassNum = 1;
				if (_orderTween != null)
				{
					_orderTween.Kill();
				}
				if (_orderTimeTween != null)
				{
					_orderTimeTween.Kill();
				}
				var resDatas = ResourcesManager.instance.ResDataList;
				for (int i =0;i< resDatas.Count; i++)
				{
					if (resDatas[i].Restype == (int)ResourcesType.Mask)
					{
						materialDatas.Add(resDatas[i]);
					}
				}
				RandomeEvent();
				
			});
			_mainAudioSource = Camera.main.GetComponent<AudioSource>();
			SoundButton.onClick.AddListener(() =>
			{
				isSound = !isSound;
				SoundButton.transform.GetComponentInChildren<Image>().sprite = isSound ? UnSoundSprite : SoundSprite;
				_mainAudioSource.mute = isSound;
			});
			
		}
		private void CreateResType(List<ResData> list)
		{
			for (int i = 0; i < list.Count; i++)
			{
				if (list[i].Restype == (int)ResourcesType.Mask)
				{
					materialDatas.Add(list[i]);
				}
				else
				{
					RectTransform rt = Group.Find(list[i].showName)?.GetComponent<RectTransform>();
					if (rt != null)
					{
						CreateItem(rt, list[i]);
					}
				}
			}
			RandomeEvent();
		}

		private void RandomeEvent()
		{
			targetDatas.Clear();
			ResourcesManager.instance.MaterialList.Clear();
			List<CommonItem> oldMaskItems = _commonItems.Where(Q => Q._resData.Restype == (int)ResourcesType.Mask).ToList();
			for (int i = 0; i < oldMaskItems.Count; i++)
			{
				Destroy(oldMaskItems[i].gameObject);
				_commonItems.Remove(oldMaskItems[i]);
			}
			_maskItems.Clear();
			RandomIndex(() =>
			{
				ResourcesManager.instance.MaterialList.AddRange(targetDatas);
				for (int i = 0; i < targetDatas.Count; i++)
				{
					CreateItem(GrooveGroup, targetDatas[i], i);
				}
				CustomsPassEvent();
			});
			
		}

		private void RandomIndex(Action finish)
		{
			if (materialDatas.Count > 0)
			{
				int index = UnityEngine.Random.Range(0, materialDatas.Count);
				ResData res = materialDatas[index];
				if (res != null)
				{
					targetDatas.Add(res);
					materialDatas.Remove(res);
				}
				RandomIndex(finish);
			}
			else
			{
				finish?.Invoke();
			}
			
		}
		private void CustomsPassEvent()
		{
			tex2DList.Clear();
			materialIdList.Clear();
			ResourcesManager.instance.CustomsPass(CurrentPassNum, (orderlist) => {
				LevelupPanel.SetActive(false);
				CreateOrderItem(orderlist);
			});
			string path = $@"Gif/{CurrentPassNum}.gif";
			string gifPath = Path.Combine(Application.streamingAssetsPath, path);
			ResourcesManager.instance.LoadGif(gifPath, (list) => {
				tex2DList.AddRange(list);
			});
		}
		/// <summary>
		/// 创建订单项
		/// </summary>
		/// <param name="resIdList"></param>
		private void CreateOrderItem(List<int> resIdList)
		{
			for (int i = 0; i < _orderObjList.Count; i++)
			{
				Destroy(_orderObjList[i]);
			}
			_orderObjList.Clear();
			CurMaskData = null;
			order_l.gameObject.SetActive(false);
			order_s.gameObject.SetActive(false);
			orderContent = CurrentPassNum > 4 ? order_l : order_s;
			_initOrderPos = CurrentPassNum > 4 ? orderlPos : ordersPos;
			orderContent.gameObject.SetActive(true);
			for (int i = 0; i < resIdList.Count; i++)
			{
				CommonItem item = _commonItems.Find(Q => Q._resData.ResId == resIdList[i]);
				if (item != null)
				{
					var obj = Instantiate(OrderItem.gameObject ,orderContent,true);
					obj.SetActive(true);
					Image image = obj.GetComponentInChildren<Image>();
					image.sprite = item.DragImage;
					image.SetNativeSize();
					var trans = image.GetComponent<RectTransform>();
					_orderObjList.Add(obj);

					if (item._resData.Restype == (int)ResourcesType.Mask && CurMaskData == null)
					{
						CurMaskData = item._resData;
						CreateCurMask();
					}
					if (item._resData.Restype == (int)ResourcesType.Dried || item._resData.Restype == (int)ResourcesType.Meterial)
					{
						trans.localScale *= 0.6f;
					}else if (item._resData.Restype == (int)ResourcesType.Material)
					{
						trans.localScale *= 0.5f;
						trans.localEulerAngles = new Vector3(0, 0, 35);
					}
				}
			}
			ResetOrderPos();
		}
		private void CreateItem(RectTransform content, ResData resData , int index = 0)
		{
			var go = Instantiate(CommonItem.gameObject , content , true);
			go.SetActive(true);
			go.transform.localPosition = Vector3.zero;
			go.transform.localScale = Vector3.one;
			go.GetComponent<RectTransform>().sizeDelta = content.sizeDelta;
			CommonItem item = go.GetComponent<CommonItem>();
			item.InitEvent(resData , index);
			_commonItems.Add(item);
			if (resData.Restype == (int)ResourcesType.Mask)
			{
				_maskItems.Add(item);
			}
		}
		/// <summary>
		/// 创建当前回合需要的面膜
		/// </summary>
		private void CreateCurMask()
		{	
			if (CurMaskData == null) return;
			string icon = $@"{ResourcesType.FacialMask}/{CurMaskData.showName}_mask.png";
			maskPath = Path.Combine(Application.streamingAssetsPath, icon);
			LoadMask(sprite => {
				CurMaskSprite = sprite;
				ChangeShowIcon();
			});
		}
		/// <summary>
		/// 加载遮罩图片
		/// </summary>
		/// <param name="callback"></param>
		private void LoadMask(Action<Sprite>callback)
		{
			Sprite sp = ResourcesManager.instance.LoadIcon(maskPath);
			if (sp == null)
			{
				return;
			}
			callback?.Invoke(sp);

		}
		/// <summary>
		/// 修改展示的图片
		/// </summary>
		private void ChangeShowIcon()
		{
			if (ResourcesManager.instance.FirstStep)
			{
				showIcon.sprite = facialCleanser.Find("Icon").GetComponent<Image>().sprite;
			}
			else
			{
				showIcon.sprite = CurMaskSprite;
			}
			
			showIcon.SetNativeSize();

			DOTween.To(() => Vector3.zero, (x) => qipao.localScale = x,Vector3.one, 1);
		}
		public void TotalMaterial(int id ,Sprite sprite,bool color = false)
		{
			if (materialIdList.FindIndex(Q => Q == id) < 0)
			{
				materialIdList.Add(id);
			}

			if (color && CurMaskData != null)
			{
				wan_color.color = ColorEX.CreateColor(CurMaskData.color);
			}
			GameObject obj = Instantiate(sImage.gameObject , wanScrollView.content , true);
			obj.SetActive(true);
			obj.GetComponent<Image>().sprite = sprite;
			wanObjs.Add(obj);
			wanScrollView.verticalScrollbar.value = 1;
		}
		public void CheckFinishState(bool state)
		{
			FinishButton.gameObject.SetActive(state);
		}
		/// <summary>
		/// 阶段更新
		/// </summary>
		/// <param name="cleaners"></param>
		public void CheckStep(bool cleaners)
		{
			if (ResourcesManager.instance.FirstStep && cleaners)
			{
				ResourcesManager.instance.FirstStep = false;
				ChangeShowIcon();
				ResetWan();
			}
			if (!ResourcesManager.instance.FirstStep && !cleaners)
			{
				ResourcesManager.instance.FirstStep = true;
				LevelupPanel.SetActive(true);
				Levelup.gameObject.SetActive(false);
				Restart.gameObject.SetActive(false);
				if (ResourcesManager.instance.CheckOrder(materialIdList))
				{
					if (CurrentPassNum >= 7)
					{
						_mainAudioSource.mute = true;
						Win.gameObject.SetActive(true);
						MP.Play();
						StartCoroutine(WaitForIE());
					}
					else
					{
						Levelup.gameObject.SetActive(true);
						DOTween.To(() => Vector3.zero, (x) => Levelup.localScale = x, Vector3.one, 1);
					}
				}
				else
				{
					Restart.gameObject.SetActive(true);
					DOTween.To(() => Vector3.zero, (x) => Restart.localScale = x, Vector3.one, 1);
				}
			}
		}
		private IEnumerator WaitForIE()
		{
			yield return new WaitForSeconds(_mpLength);
			Application.Quit();
		}
		/// <summary>
		/// 重置面膜
		/// </summary>
		public void ResetMask()
		{
			materialDatas.Clear();
			FacialMask.gameObject.SetActive(false);
			FacialMaskIcon.enabled = true;
			ResetWan();
		}
		/// <summary>
		/// 重置碗
		/// </summary>
		private void ResetWan()
		{
			wan.gameObject.SetActive(true);
			wan_color.color = Color.white;
			materialIdList.Clear();
			for (int i = 0; i < wanObjs.Count; i++)
			{
				Destroy(wanObjs[i]);
			}
			wanObjs.Clear();

			Vector2 Pos = new Vector2(wan.anchoredPosition.x, wan.anchoredPosition.y + 50f);
			DOTween.To(() => Pos, (x) => wan.anchoredPosition = x,_initWanPos, 0.5f);
		}
		/// <summary>
		/// 滚动活动重置
		/// </summary>
		private void ResetOrderPos()
		{
			m_Time = 0;
			Vector2 pos = new Vector2(_initOrderPos.x , _initOrderPos.y - orderContent.sizeDelta.y);
			_orderTween = DOTween.To(() => _initOrderPos, (x) => orderContent.anchoredPosition = x , pos, 1).OnComplete(() =>
			{
				isStart= true;
			});

		}
		private void Update()
		{
			if (isStart)
			{
				m_Time += Time.deltaTime;
				if(m_Time >= 8)
				{
					_orderTimeTween = DOTween.To(() => orderContent.anchoredPosition, (x) => orderContent.anchoredPosition = x , _initOrderPos, 1);
					isStart = false;
				}
			}
			if (Input.GetMouseButtonDown(0))
			{
				_audioSource.Play();
			}
			if (Input.GetMouseButtonUp(0))
			{
				_audioSource.Play();
				if (DragObjs != null)
				{
					Destroy(DragObjs);
				}
			}

			if (tex2DList.Count > 0)
			{
				time += Time.deltaTime; // 获取累计时间
				int frameIndex = (int)(time * fps) % tex2DList.Count;
				// A sprite is made only when the frame changes, and the one it replaces is destroyed.
				if (Gif != null && (Gif.sprite == null || Gif.sprite.texture != tex2DList[frameIndex]))
				{
					Destroy(Gif.sprite);
					Gif.sprite = Sprite.Create(tex2DList[frameIndex], new Rect(0, 0, tex2DList[frameIndex].width, tex2DList[frameIndex].height), new Vector2(0.5f, 0.5f));
				}
			}
		}
		protected override void OnOpen(IUIData uiData = null)
		{
		}
		
		protected override void OnShow()
		{
		}
		
		protected override void OnHide()
		{
		}
		
		protected override void OnClose()
		{
		}
		
		protected override void ClearUIComponents()
		{
			GrooveGroup = null;
			facialCleanser = null;
			laji = null;
			wan = null;
			wan_color = null;
			qipao = null;
			showIcon = null;
			order_s = null;
			order_l = null;
			mData = null;
		}
		
		public GameViewData Data
		{
			get
			{
				return mData;
			}
		}
		
		GameViewData mData
		{
			get
			{
				return mPrivateData ?? (mPrivateData = new GameViewData());
			}
			set
			{
				mUIData = value;
				mPrivateData = value;
			}
		}
		private List<ResData> materialDatas = new List<ResData>();

		private List<ResData> targetDatas = new List<ResData>();

		private List<int> materialIdList = new List<int>();
		private List<GameObject> _orderObjList = new List<GameObject>();

		private List<CommonItem> _commonItems = new List<CommonItem>();

		private List<CommonItem> _maskItems = new List<CommonItem>();

		[HideInInspector]public ResData CurMaskData;
		[HideInInspector]public int CurrentPassNum = 1;
		public Sprite BadMask;
		public AudioClip MouseClip;

		private Sprite CurMaskSprite;
		private RectTransform orderContent;

		private Vector2 ordersPos;
		private Vector2 orderlPos;
		private Vector2 _initOrderPos;
		private Vector2 _initWanPos;
		private AudioSource _audioSource;
		private Tween _orderTween;
		private Tween _orderTimeTween;
		private AudioSource _mainAudioSource;
		private List<GameObject> wanObjs = new List<GameObject>();
		private bool isSound;
		public Sprite SoundSprite, UnSoundSprite;
		private float _mpLength;

		private float fps = 5f;
		private float time = 0f;
		private string maskPath;
		private List<Texture2D> tex2DList = new List<Texture2D>();
		float m_Time;
		bool isStart;
		public GameObject DragObjs;
	}
}
