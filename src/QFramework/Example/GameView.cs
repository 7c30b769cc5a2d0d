/*
 * Declares the game panel's empty data type and makes GameView a UIPanel.
 */
using QFramework;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
namespace QFramework.Example
{
	/// <summary>
	/// Has no fields; OnInit makes a new one when none is passed.
	/// </summary>
	public class GameViewData : UIPanelData
	{
	}
	public partial class GameView : UIPanel
	{
	}
}
