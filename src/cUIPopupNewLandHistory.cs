/*
 * Shows land history in two tabs, plunder and occupy, fetched from the server when the tab changes
 * and listed in a reused-row scroll view. m_dicHistoryListItem tracks which row shows which
 * history seq, so collecting all rewards can update the visible rows without rebuilding the list.
 * The message button opens the message popup and refreshes the new-message marker when that popup
 * closes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class cUIPopupNewLandHistory : PopupBase
{
	public UIDraggablePanel2 HistoryScrollView;

	public UIToggle PlunderButton;

	public UIToggle OccupyButton;

	public GameObject mMessageNewObject;

	/// <summary>
	/// Starts on the plunder tab; OnChangeTab queries again only when the selection differs from
	/// this.
	/// </summary>
	private bool m_isPlunderTab = true;

	private Dictionary<int, cUINewLandHistoryListItem> m_dicHistoryListItem = new Dictionary<int, cUINewLandHistoryListItem>();

	public override void Awake()
	{
		base.Awake();
	}

	private void SetData()
	{
		// Type 1 requests plunder history and type 2 occupy history; the list refreshes only on
		// success.
		cNewLandManager.Instance.QueryGetHistory((!m_isPlunderTab) ? 2 : 1, false, delegate(cNewLandManager.EResult result)
		{
			if (result == cNewLandManager.EResult.Success)
			{
				SetHistoryListScroll();
			}
		});
	}

	public void SetHistoryListScroll()
	{
		HistoryScrollView.RemoveAll();
		m_dicHistoryListItem.Clear();
		if (cNewLandManager.Instance.GetHistoryData() != null && cNewLandManager.Instance.GetHistoryData().Count != 0)
		{
			HistoryScrollView.Init(cNewLandManager.Instance.GetHistoryData().Count, delegate(UIListItem item, int index)
			{
				cUINewLandHistoryListItem listItem = item.Target.GetComponent<cUINewLandHistoryListItem>();
				// Before a reused row is reassigned, its old seq is dropped only if the map still
				// points at this row, so an entry that has since moved to another row is not lost.
				if (listItem.m_historyData != null && m_dicHistoryListItem.ContainsKey(listItem.m_historyData.land_plunder_history_seq) && m_dicHistoryListItem[listItem.m_historyData.land_plunder_history_seq] == listItem)
				{
					m_dicHistoryListItem.Remove(listItem.m_historyData.land_plunder_history_seq);
				}
				listItem.SetData(cNewLandManager.Instance.GetHistoryData()[index]);
				// Rows are reused while scrolling, so each seq maps to the row currently showing it.
				m_dicHistoryListItem[listItem.m_historyData.land_plunder_history_seq] = listItem;
			});
			HistoryScrollView.ScrollRatio = 0f;
		}
		UpdateMessageNewIcon();
	}

	private void OnCancelButton()
	{
		ClosePopup();
	}

	public void OnChangeTab()
	{
		bool isPlunderTab = m_isPlunderTab;
		if (PlunderButton.value)
		{
			isPlunderTab = true;
		}
		else
		{
			isPlunderTab = false;
		}
		if (isPlunderTab != m_isPlunderTab)
		{
			m_isPlunderTab = isPlunderTab;
			SetData();
		}
	}

	private void UpdateMessageNewIcon()
	{
		if (mMessageNewObject != null)
		{
			mMessageNewObject.SetActive(cNavigationManager.Instance.IsNewContent(cNavNewContentManager.EContent.Message));
		}
	}

	private void OnMessageBox()
	{
		GameObject popupPrefab = LocalDefine.GetPopupPrefab("Popup_Message");
		GameObject popupObj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, popupPrefab);
		if (popupObj != null)
		{
			cUIMessage messagePopup = popupObj.GetComponent<cUIMessage>();
			messagePopup.setData();
			messagePopup.closedCallback = delegate
			{
				UpdateMessageNewIcon();
			};
		}
	}

	private void OnRewardGetAll()
	{
		if (cNewLandManager.Instance.GetHistoryData() == null || cNewLandManager.Instance.GetHistoryData().Count == 0)
		{
			return;
		}
		List<cNewLandHistoryData> listHistoryData = cNewLandManager.Instance.GetHistoryData();
		List<int> listSendData = new List<int>();
		for (int i = 0; i < listHistoryData.Count; i++)
		{
			// Only success-type entries still at status 0 are sent; claimed ones are set to status
			// 1 below and are skipped on later calls.
			if (!listHistoryData[i].IsSuccessType() || listHistoryData[i].status != 0)
			{
				continue;
			}
			listSendData.Add(listHistoryData[i].land_plunder_history_seq);
		}
		if (listSendData.Count != 0)
		{
			cNewLandManager.Instance.QueryReceiveHistoryReward(listSendData.ToArray(), delegate(cNewLandManager.EResult result)
			{
				if (result == cNewLandManager.EResult.Success)
				{
					// Each sent seq is marked 1 in the manager's list and in its visible row, if
					// there is one, so the reward state redraws without a new query.
					for (int j = 0; j < listSendData.Count; j++)
					{
						for (int k = 0; k < listHistoryData.Count; k++)
						{
							if (listHistoryData[k].land_plunder_history_seq == listSendData[j])
							{
								listHistoryData[k].status = 1;
							}
						}
						if (m_dicHistoryListItem.ContainsKey(listSendData[j]))
						{
							m_dicHistoryListItem[listSendData[j]].m_historyData.status = 1;
							m_dicHistoryListItem[listSendData[j]].UpdageRewardState();
						}
					}
					cNewLandManager.Instance.m_uiPlunderLobby.UpdataTopMenu();
				}
			});
			// Runs right after the request is sent, not in the callback.
			HistoryScrollView.UpdateCurrentPosition();
		}
	}
}
