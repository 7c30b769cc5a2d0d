/*
 * Declares the start panel's empty data type and makes StartView a UIPanel.
 */
using UnityEngine;
using UnityEngine.UI;
using QFramework;

namespace QFramework.Example
{
	/// <summary>
	/// Has no fields; OnInit makes a new one when none is passed.
	/// </summary>
	public class StartViewData : UIPanelData
	{
	}
	public partial class StartView : UIPanel
	{
	}
}
