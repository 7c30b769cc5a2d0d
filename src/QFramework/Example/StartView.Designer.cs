using QFramework;
using UnityEngine;
// Generate Id:7300686b-c8f1-4ff5-8461-e24aecf572b7
namespace QFramework.Example
{
	public partial class StartView
	{
		public const string Name = "StartView";
		
		[SerializeField]
		public UnityEngine.UI.Button Button_Start;
		[SerializeField]
		public UnityEngine.UI.Button Button_Exit;
		
		private StartViewData mPrivateData = null;

		protected override void OnInit(IUIData uiData = null)
		{
			mData = uiData as StartViewData ?? new StartViewData();
			Button_Start.onClick.AddListener(() => {
				UIKit.OpenPanel<GameView>();
				CloseSelf();
				});
			Button_Exit.onClick.AddListener(() => {
				Application.Quit();
				});
			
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
			Button_Start = null;
			mData = null;
		}
		
		public StartViewData Data
		{
			get
			{
				return mData;
			}
		}
		
		StartViewData mData
		{
			get
			{
				return mPrivateData ?? (mPrivateData = new StartViewData());
			}
			set
			{
				mUIData = value;
				mPrivateData = value;
			}
		}
	}
}
