/*
 * Draws a tutorial spotlight over one tagged UI widget: the screen is dimmed, a centre widget is
 * fitted to the target, and eight side widgets are sized around it. RunFocusTuto sets the dim
 * alpha and calls FindTutoFocus, which finds the target by tag, lays out the centre and sides
 * through SetFocusDarkBG and SetDarkBG, shows a circle or box outline and places an optional
 * caption beside the focus. The outline, caption and side widgets all read the centre widget's
 * position and size, so it must be laid out first. Awake keeps the object across scene loads and
 * resets it to hidden.
 */
using UnityEngine;
using System.Collections.Generic;

public class cUIGuideFocus : MonoBehaviour
{
	public Camera TutoCamera;	
	public UIWidget[] ColliderWidgets = new UISprite[8];	// 포커스 주변 영역[순서] : 좌상, 상, 우상, 좌, 우, 좌하, 하, 우하
	public UISprite DarkBG;
	public UIPanel ClipPanel;			// 투명화할 판넬
	public UIWidget CenterWidget;		// 포커스 중앙 영역
	
	public enum EFocusType
	{
		Circle = 0,
		Box,
	}
	
	public enum EFocusPosition
	{
		Top = 0,
		Botton,
		Center,
		Left,
		Right,
	}
	
	public GameObject Panel_Focus;
	public GameObject Panel_Dark;
	public UILabel FocusText;
	public UISprite FocusTextBG; //Focus 텍스트 뒷쪽 배경
	public UISprite mFocus_BG;
	public UISprite FocusSquare;
	
	int mTutorialNo;
	List<DataFormTutorial> mTutoData;
	int mCurrentIndex;
			
	void Awake()
	{
		DontDestroyOnLoad(this);
		Init();
	}
	
	/// <summary>
	/// Returns early if either panel is unassigned. Otherwise it hides both panels, turns clipping
	/// off, and removes every UIButtonMessage and UIForwardEvents component from the centre widget.
	/// </summary>
	void Init()
	{
		if (Panel_Focus == null || Panel_Dark == null)
			return;
		
		ClipPanel.clipping = UIDrawCall.Clipping.None;
		Panel_Focus.SetActive(false);
		Panel_Dark.SetActive(false);
		
		// Depth is 83 with no popup open and 87 when PopupBase.PopupCount is above zero.
		// CameraSort then reorders UICamera by the new depth, and the story dialog is capped to
		// the same depth.
		float camera_depth = 83f;			// popup 깊이에 따라 달라짐
		if (PopupBase.PopupCount > 0)
			camera_depth = 87f;

		TutoCamera.depth = camera_depth;
		UICamera.CameraSort();
		cStoryDialogBox.SetMaxDepth(TutoCamera.depth);
		
		// 이벤트 Clear
		var buttonmsgs = CenterWidget.GetComponents<UIButtonMessage>();
		for (int i = 0; i < buttonmsgs.Length; i++)
			GameObject.DestroyImmediate(buttonmsgs[i]);

		var forwards = CenterWidget.GetComponents<UIForwardEvents>();
		for (int i = 0; i < forwards.Length; i++)
			GameObject.DestroyImmediate(forwards[i]);
	}
	
	/// <summary>
	/// Does nothing if no object has form.focus_tag or the object has no UIWidget; the panels that
	/// RunFocusTuto opened then stay active with nothing laid out.
	/// </summary>
	void FindTutoFocus(DataFormTutorial form)
	{
		GameObject findObj = GameObject.FindWithTag(form.focus_tag);
		if (findObj != null)
		{
			UIWidget findSpt = findObj.GetComponent<UIWidget>();
			if (findSpt != null)
			{
				// The world position is multiplied by 360 and used as a local position.
				// GetFixedPos returns it unchanged, so the caption offsets below start from the
				// centre widget's position.
				Vector3 findObjPos = findObj.transform.position * 360f;
				SetFocusDarkBG (form, CenterWidget, ColliderWidgets, findObjPos, new Point2D(findSpt.width, findSpt.height));

				// A focus_type outside the two enum values leaves both outlines in their previous
				// active state.
				switch ((cUIGuideFocus.EFocusType) form.focus_type)
				{
				case cUIGuideFocus.EFocusType.Circle:
					mFocus_BG.gameObject.SetActive (true);
					FocusSquare.gameObject.SetActive (false);
					break;
				case cUIGuideFocus.EFocusType.Box:
					mFocus_BG.gameObject.SetActive (false);
					FocusSquare.gameObject.SetActive (true);
					break;
				}
				
				mFocus_BG.width = (int) CenterWidget.width;
				mFocus_BG.height = (int) CenterWidget.height;
				mFocus_BG.transform.localPosition = CenterWidget.transform.localPosition;
				
				FocusSquare.width = (int) CenterWidget.width;
				FocusSquare.height = (int) CenterWidget.height;
				FocusSquare.transform.localPosition = CenterWidget.transform.localPosition;
		
				// "0" and "NULL" mean no caption. A font_size of 0 falls back to 20, and the
				// background is padded by 24 on each axis around the measured label.
				if (form.focus_text == "0" || form.focus_text == "NULL")
				{
					FocusText.text = string.Empty;
					FocusTextBG.gameObject.SetActive (false);
				}
				else
				{
					if (form.font_size == 0)
						FocusText.fontSize = 20;
					else
						FocusText.fontSize = form.font_size;
					
					FocusText.text = form.focus_text;
	
					FocusTextBG.gameObject.SetActive (true);
					FocusTextBG.width = FocusText.width + 24;
					FocusTextBG.height = FocusText.height + 24;
					
					Vector3 temp_pos = Vector3.zero;
	
					// Each side offset is half the centre plus half the background, plus 30.
					// Example for Top: centre height 98 and background 44 give (98+44)/2 = 71, so
					// the caption sits at y + 101. An unknown value leaves it at zero.
					switch ((cUIGuideFocus.EFocusPosition)form.font_position)
					{
					case cUIGuideFocus.EFocusPosition.Top:
						temp_pos = new Vector3(findObjPos.x, findObjPos.y + (int) ((CenterWidget.height + FocusTextBG.height) / 2) + 30f, 0f);
						break;
					case cUIGuideFocus.EFocusPosition.Right:
						temp_pos = new Vector3(findObjPos.x + (int) ((CenterWidget.width + FocusTextBG.width) / 2) + 30f, findObjPos.y, 0f);
						break;
					case cUIGuideFocus.EFocusPosition.Botton:
						temp_pos = new Vector3(findObjPos.x, findObjPos.y - ((int) ((CenterWidget.height + FocusTextBG.height) / 2) + 30f), 0f);
						break;
					case cUIGuideFocus.EFocusPosition.Left:
						temp_pos = new Vector3(findObjPos.x - ((int) ((CenterWidget.width + FocusTextBG.width) / 2) + 30f), findObjPos.y, 0f);
						break;
					case cUIGuideFocus.EFocusPosition.Center:
						temp_pos = new Vector3(findObjPos.x, findObjPos.y, 0f);
						break;
					}
					FocusText.transform.localPosition = temp_pos;
					FocusTextBG.transform.localPosition = FocusText.transform.localPosition;
					
					// The label is shifted by the in-screen delta, and then the background is set
					// to the label's position again so the two stay aligned.
					Vector3 delta = LocalDefine.GetScreenInsideDelta(FocusTextBG.gameObject);			// 화면 안으로 넣기
					FocusText.transform.localPosition += delta;
					FocusTextBG.transform.localPosition = FocusText.transform.localPosition;
				}
			}
		}
	}
	
	/// <summary>
	/// Places and sizes the centre widget, then sets the clip panel to RevertAlphaClip over the
	/// same rectangle. SetDarkBG reads the centre back from the widget, so it must run last.
	/// </summary>
	public void SetFocusDarkBG(DataFormTutorial form, UIWidget center_sprite, UIWidget[] side_sprites, Vector3 pos, Point2D size)
	{
		Vector3 fixed_pos = GetFixedPos(pos);
		Point2D fixed_size = GetFixedSize(size);
		
		center_sprite.gameObject.transform.localPosition = new Vector3(fixed_pos.x,fixed_pos.y,0f);
		SetSize(center_sprite, fixed_size.x, fixed_size.y);
		
		ClipPanel.clipping = UIDrawCall.Clipping.RevertAlphaClip;
		ClipPanel.baseClipRegion = new Vector4(fixed_pos.x,  fixed_pos.y, fixed_size.x, fixed_size.y);
		
		SetDarkBG(center_sprite, side_sprites);
	}

	Vector3 GetFixedPos(Vector3 pos)
	{
		// 설정한 위치 값으로 배치 하도록 한다 픽셀 퍼펙트가 해제 되더라도 어쩔 수 없다.
		return pos;
	}
	
	/// <summary>
	/// Each axis is changed by (value % 4) - 2. Width 100 gives 100 + 0 - 2 = 98, and width 103
	/// gives 103 + 3 - 2 = 104.
	/// </summary>
	Point2D GetFixedSize(Point2D size)
	{
		int delta_x = size.x % 4;
		size.x += delta_x - 2;
		int delta_y = size.y % 4;
		size.y += delta_y - 2;
		
		return size;
	}
	
	void SetSize(UIWidget widget, int width, int height)
	{
		widget.width = width;
		widget.height = height;
		widget.ResizeCollider();
	}
	
	float mScreenWidth;
	float mScreenHeight;
	
	/// <summary>
	/// Width follows the camera aspect: a manualHeight of 720 at 16:9 gives 1280.
	/// </summary>
	void calcScreenSize()
	{
		Vector2 resolution = NGUITools.screenSize;
		UIRoot root = NGUITools.GetRoot(this.gameObject).GetComponent<UIRoot>();
	
		mScreenHeight = root.manualHeight;
		mScreenWidth = TutoCamera.aspect * mScreenHeight;
	}
	
	void SetDarkBG(UIWidget center, UIWidget[] side)
	{	
		calcScreenSize();
		float screenHalfWidth = (mScreenWidth / 2);
		float screenHalfHeight = (mScreenHeight / 2);
		
		DarkBG.width = (int) mScreenWidth;
		DarkBG.height = (int) mScreenHeight;

		Vector3 centerPos = center.transform.localPosition;
		float centerX = centerPos.x;
		float centerY = centerPos.y;
		int centerWidth = center.width, centerHeight = center.height;

		// These are distances from the centre box to each screen edge, with the origin at the
		// screen's middle. For a 1280x720 screen and a 200x100 centre at (0,0): left is 640 - 100
		// = 540, right is 1280 - 540 - 200 = 540, top is 360 - 50 = 310, bottom is 720 - 310 - 100
		// = 310.
		int leftSideW = Mathf.RoundToInt(screenHalfWidth + (centerX - (centerWidth >> 1)));
		int rightSideW = Mathf.RoundToInt(mScreenWidth - leftSideW - centerWidth);
		int topBottomSideH = Mathf.RoundToInt(screenHalfHeight - centerY - (centerHeight >> 1));
		int bottomSideH = Mathf.RoundToInt(mScreenHeight - topBottomSideH - centerHeight);

		float centerX_Min = centerX - (centerWidth / 2);
		float centerX_Max = centerX + (centerWidth / 2);
		float centerY_Max = centerY + (centerHeight / 2);
		float centerY_Min = centerY - (centerHeight / 2);
	
		side[0].transform.localPosition = new Vector3(centerX_Min, centerY_Max, 0f);
		side[1].transform.localPosition = new Vector3(centerX, centerY_Max, 0f);
		side[2].transform.localPosition = new Vector3(centerX_Max, centerY_Max, 0f);
		side[3].transform.localPosition = new Vector3(centerX_Min, centerY, 0f);
		side[4].transform.localPosition = new Vector3(centerX_Max, centerY, 0f);
		side[5].transform.localPosition = new Vector3(centerX_Min, centerY_Min, 0f);
		side[6].transform.localPosition = new Vector3(centerX, centerY_Min, 0f);
		side[7].transform.localPosition = new Vector3(centerX_Max, centerY_Min, 0f);

		// Each outer piece gets 800 added to its edge distance. The middle strips use the centre's
		// width or height exactly.
		SetSize(side[0], leftSideW + 800, topBottomSideH + 800);
		SetSize(side[1], centerWidth, topBottomSideH + 800);
		SetSize(side[2], rightSideW + 800, topBottomSideH + 800);

		SetSize(side[3], leftSideW + 800, centerHeight);
		SetSize(side[4], rightSideW + 800, centerHeight);
		
		SetSize(side[5], leftSideW + 800, bottomSideH + 800);
		SetSize(side[6], centerWidth, bottomSideH + 800);
		SetSize(side[7], rightSideW + 800, bottomSideH + 800);
	}

	public void RunFocusTuto(DataFormTutorial form)
	{
		Panel_Focus.SetActive(true);
		Panel_Dark.SetActive(true);
		// form.value is read as a percentage, so 70 gives an alpha of 0.7.
		float color = (float) (form.value / 100f);
		DarkBG.alpha = color;
		
		FindTutoFocus(form);
	}
}
